/*
 * Wraps a TextMesh word with two sizing modes: static mode scales the transform by the font size
 * with a fixed character size, while dynamic mode sets the mesh's integer size at unit scale.
 * compress narrows only the x scale.
 */
using UnityEngine;

public class BBLayoutWord : BBLayoutItem
{
	public TextMesh textMesh;
	public bool dropShadow;
	
	public void cacheMesh()
	{
		if(textMesh == null) {
			textMesh = GetComponent<TextMesh>();
		}
	}
	
	public void setMeshFont(Font newFont)
	{
		textMesh.font = newFont;
		renderer.material = newFont.material;
	}
	
	public void setContent(string content)
	{
		textMesh.text = content;
	}
	
	public void setStaticFontSize(float fontSize)
	{
		transform.localScale = Vector3.one * fontSize;
		
		textMesh.characterSize = BBFontController.staticFontCharacterSize;
	}
	
	public void setFontSize(float fontSize)
	{
		textMesh.characterSize = 10f;
		// The size is truncated, so 8.7 gives 8.
		textMesh.fontSize = (int)fontSize;
		transform.localScale = Vector3.one;
	}
	
	public void compress(float factor)
	{
		Vector3 scale = transform.localScale;
		scale.x *= factor;
		transform.localScale = scale;
	}
	
}
