using UnityEngine;

/// <summary>
/// Full-screen picture viewer on the GameObject "bigImage": the picture over a coloured backdrop
/// (the flag).
/// </summary>
public class BBBigImage : MonoBehaviour
{
	public float defaultImageWidth = 768.0f;
	public float defaultImageHeight = 1024.0f;
	public UITexture image;
	public UIWidget flag;
	
	public void setFlagColor(Color color)
	{
		flag.color = color;
	}
	
	/// <summary>
	/// Loads the picture from the book's images directory at the default size.
	/// </summary>
	public void showImageWithName(string imageName)
	{
		Texture texture = Resources.Load(BBGameController.instance.book.imagesDirectory() + imageName) as Texture;
		showTexture(texture, defaultImageWidth, defaultImageHeight);
	}
	
	public void showTexture(Texture texture, float width, float height)
	{
		image.mainTexture = texture;
		image.transform.localScale = new Vector3(width, height, 1);
		flag.gameObject.SetActive(true);
		image.gameObject.SetActive(true);
	}
}
