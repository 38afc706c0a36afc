using UnityEngine;

/// <summary>
/// One line of text: words are added left to right until full, then layout() spreads them by
/// alignment.
/// </summary>
public class BBLayoutLine
{
	
	public float width;
	public float height;
	public int spaceWidth = 2;
	public int inlineYOffset = 0;
	public Vector3 drawPoint;
	
	public float imageOverlineThreshold = 21;
	
	public float spaceWidthCompressionMax = 0.6f;
	public float uglySpaceThreshold = 20;
	
	public BBTextAlignment textAlignment = BBTextAlignment.JUSTIFY;
	
	private Vector3 insertionPoint;
	public float totalWordWidth;
	private BBArrayList words = new BBArrayList();
	private float maxX;
	private float wordCompressFactor = 1.0f;
	private float squeezyImageXOffset;
	
	public  bool linebreak;
	
	private bool hasImage;
	
	
	public void clearToPoint(Vector3 newDrawPoint)
	{
		words.Clear();
		drawPoint = newDrawPoint;
		insertionPoint = newDrawPoint;
		wordCompressFactor = 1f;
		totalWordWidth = 0;
		squeezyImageXOffset = 0;
		linebreak = false;
		hasImage = false;
		// maxX is the right edge; addIndent narrows width from the left.
		maxX = drawPoint.x + width;
	}


	public bool addWord(BBLayoutWord word)
	{
		if(linebreak) {
			return false;
		}
		float wl = word.wordWidth();
		if(!canISqueezeItIn(wl)) {
			return false;
		} 
		word.gameObject.transform.localPosition = insertionPoint;
		words.Add(word);
		totalWordWidth += wl;
		// insertionPoint always sits one space past the last item, which centre layout takes back.
		insertionPoint.x += wl + spaceWidth;
		return true;
	}
	
	public void layout()
	{
		if(wordCompressFactor < 1)
		{
			foreach(MonoBehaviour word in words) {
				// Compression is sent before alignment so the positions below use the shrunken
				// widths.
				word.SendMessage("compress", wordCompressFactor, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(textAlignment == BBTextAlignment.LEFT) {
			// A squeezed line is spread over the width so that it ends within it.
			if(wordCompressFactor < 1) {
				layoutLeftAlign();
			}
			return;
		}
		if(textAlignment == BBTextAlignment.CENTER) {
			layoutCenterAlign();
			return;
		}
		if(textAlignment == BBTextAlignment.JUSTIFY) {
			layoutJustify();
		}
		
	}
	
	
	public void layoutCenterAlign() {
		
		float diffFromEnd = maxX - insertionPoint.x;
		diffFromEnd += spaceWidth;
		diffFromEnd /= 2.0f;
		foreach(MonoBehaviour w in words)  {

			Vector3 pos = w.gameObject.transform.localPosition;
			pos.x += diffFromEnd;
			w.gameObject.transform.localPosition = pos;
		}
	}
	
	public void layoutLeftAlign()
	{
		float diffFromEnd = width - (totalWordWidth * wordCompressFactor);

		// Divides by words.Count - 1; a line with one word divides by zero.
		diffFromEnd /= (words.Count - 1);
		
		if(diffFromEnd >= uglySpaceThreshold ) {
			wordCompressFactor = 1.1f;
			
			diffFromEnd = (width - (totalWordWidth * wordCompressFactor));
			diffFromEnd /= (words.Count - 1);
			
			foreach(MonoBehaviour word in words) {
				word.SendMessage("compress", wordCompressFactor, SendMessageOptions.DontRequireReceiver);
			}
		}

		Vector3 currPos = drawPoint;
		foreach(MonoBehaviour word in words)
		{	
			if(word.GetType() == typeof(BBLayoutWord)) {
				word.gameObject.transform.localPosition = currPos;
				currPos.x += word.gameObject.renderer.bounds.size.x + diffFromEnd;
			} else if(word.GetType() == typeof(BBLayoutImage)) {
				BBLayoutImage im = word as BBLayoutImage;
				float imWidth = im.pixelWidth();
				//offset by the image bias to make spacing easier.
				word.gameObject.transform.localPosition = currPos + imageOffset(im);
				currPos.x += imWidth + diffFromEnd;
			}
		}
	}
	
	public void layoutJustify()
	{
		
		// The last line of a paragraph stays left-aligned unless words were squeezed to fit, and a
		// line of one word has no spaces to spread.
		if((linebreak && wordCompressFactor >= 1) || words.Count < 2) return;
		
		//direct distribution of the width to the appropriate spaces.
		float diffFromEnd = width - (totalWordWidth * wordCompressFactor);
		
		
		if(hasImage && wordCompressFactor < 1) {
			// Lines with an image may run past width by imageOverlineThreshold when compressed.
			diffFromEnd = (width + imageOverlineThreshold) - (totalWordWidth * wordCompressFactor);
		}
		
		diffFromEnd /= (words.Count - 1);
		
		// Gaps of uglySpaceThreshold or more are cut by enlarging words 10% instead of leaving
		// wide spaces.
		if(diffFromEnd >= uglySpaceThreshold ) {
			wordCompressFactor = 1.1f;
			
			diffFromEnd = (width - (totalWordWidth * wordCompressFactor));
			diffFromEnd /= (words.Count - 1);
			
			foreach(MonoBehaviour word in words) {
				word.SendMessage("compress", wordCompressFactor, SendMessageOptions.DontRequireReceiver);
			}
		}

		
		Vector3 currPos = drawPoint;
		
		// Snaps y to the screen's pixel grid on a 768-high reference with origin at its centre
		// (offset 384), e.g. height 1536 gives half-unit steps.
		float scH = 768f / BBOrientationController.screenHeight;
		float temp = (currPos.y + 384f) / scH;
		temp = Mathf.RoundToInt(temp) * scH;
		currPos.y = temp - 384f;
		
		foreach(MonoBehaviour word in words)
		{	
			if(word.GetType() == typeof(BBLayoutWord)) {
				word.gameObject.transform.localPosition = currPos;
				currPos.x += word.gameObject.renderer.bounds.size.x + diffFromEnd;
			} else if(word.GetType() == typeof(BBLayoutImage)) {
				BBLayoutImage im = word as BBLayoutImage;
				float imWidth = im.pixelWidth();
				//offset by the image bias to make spacing easier.
				word.gameObject.transform.localPosition = currPos + imageOffset(im);
				currPos.x += imWidth + diffFromEnd;
			}
		}
		
	}
	
	public void addIndent(int indentWidth)
	{
		drawPoint.x += indentWidth;
		insertionPoint.x += indentWidth;
		width -= indentWidth;
	}
	
	public Vector3 imageOffset(BBLayoutImage image)
	{
		Vector3 offVec = Vector3.zero;
		var theButt = image.gameObject.GetComponent<UIImageButton>();
		var theSprit = theButt.target;
		// Lifts the image by a quarter of its height to line it up with the text baseline.
		offVec.y += theSprit.transform.localScale.y / 4;
		offVec.x += squeezyImageXOffset;
		return offVec;
	}

	public bool addButtonView(BBLayoutImage subview, BBLayoutWord word)
	{
		if(linebreak) {
			return false;
		}
		var theButt = subview.gameObject.GetComponent<UIImageButton>();
		var theSprit = theButt.target;
		float wl = theSprit.transform.localScale.x;
		float wW = word.wordWidth();

		if(!willImageFit(wW, wl)) {
			return false;
		}
		if(!addWord(word)) {
			// willImageFit has made room for the word with the image's allowance, which addWord's own
			// check lacks, so the word goes on the line all the same.
			word.gameObject.transform.localPosition = insertionPoint;
			words.Add(word);
			totalWordWidth += wW;
			insertionPoint.x += wW + spaceWidth;
		}
		// The button sits right against its word, so the space after the word is taken back.
		insertionPoint.x -= spaceWidth;
		subview.gameObject.transform.localPosition = insertionPoint + imageOffset(subview);
		subview.gameObject.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		
		words.Add(subview);
		totalWordWidth += wl;
		
		insertionPoint.x += wl + spaceWidth;
		hasImage = true;
		return true;
	}
	
	public bool canISqueezeItIn(float wordWidth)
	{
		
		if((wordWidth + insertionPoint.x) <= maxX) 
		{
			return true;
		}
		
		//space to compress
		
		
		float maxSquish = ((float)words.Count * (float)spaceWidth) * spaceWidthCompressionMax;
		// Overflow up to 60% of the current space total is allowed by squeezing the spaces, e.g.
		// 10 words with 2-unit spaces allow 12.
		if((wordWidth + insertionPoint.x) <= maxX + maxSquish) {
			wordCompressFactor = 0.99f;
			return true;
		}
		
		float mySz = wordWidth + totalWordWidth + maxSquish;
		// Then 1% and 2% glyph shrinking are tried before the word goes to the next line.
		if((mySz * 0.99f) < (width)) {
			wordCompressFactor = 0.99f;
			return true;
		}
		
		
		//hard
		if((mySz * 0.98f) < (width)) {
			wordCompressFactor = 0.98f;
			return true;
		}
		
		return false;
	}
	
	public bool willImageFit(float wordWidth, float imageWidth)
	{
		float maxSquish = ((float)words.Count * (float)spaceWidth) * spaceWidthCompressionMax;
		if((imageWidth + wordWidth + insertionPoint.x) <= maxX + maxSquish) 
		{
			return true;
		}
		
		//space to compress
		
		float mySz = wordWidth + totalWordWidth + maxSquish + imageWidth;
		if((mySz * 0.99f) <= (width + imageOverlineThreshold)) {
			wordCompressFactor = 0.99f;
			return true;
		}
		
		// Last resort tucks the image 5 units left; squeezyImageXOffset then applies to every
		// image on the line.
		mySz = wordWidth + totalWordWidth + maxSquish + imageWidth - 5;
		if((mySz * 0.99f) <= (width + imageOverlineThreshold)) {
			wordCompressFactor = 0.99f;
			squeezyImageXOffset = -5;
			return true;
		}
		return false;
	}
	
}
