// Stand-in for NGUI's UISprite and UIFilledSprite: the sprite's name in its atlas and the filled part.
// There is no atlas: every sprite counts as 64 pixels square.
public class UISprite : UIWidget
{
	public string spriteName;

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		cachedTransform.localScale = new UnityEngine.Vector3(64f, 64f, 1f);
	}
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}
