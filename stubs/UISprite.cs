// Stand-in for NGUI's UISprite and UIFilledSprite: the sprite's name in its atlas and the filled part.
public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}
