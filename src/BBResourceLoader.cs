using UnityEngine;

/// <summary>
/// Loads book images from the book's images directory.
/// </summary>
public static class BBResourceLoader
{
	public static void findFullRezImage(BBInlineImage image, string imageName, Material material, float fadeTime)
	{
		material.mainTexture = Resources.Load(BBGameController.instance.book.imagesDirectory() + imageName) as Texture;
	}
	
	/// <summary>
	/// Frees the textures no image uses any more.
	/// </summary>
	public static void resetSharedTexture()
	{
		Resources.UnloadUnusedAssets();
	}
}
