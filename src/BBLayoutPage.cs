/*
 * Lays out one page of text. Words, link buttons and inline images are placed from the top down,
 * starting from a pen position (lineInsertion) at the page's top-left corner that only moves
 * downward. Line and word objects are pooled and reused: clear resets the pen and counters and
 * hides every word, the add methods fill lines, and layoutLines finishes them. Each add method
 * returns false when the item would pass the bottom edge, and the caller uses that to start a new
 * page. addSpacer then centres a spacer texture in the height left over.
 */
using System;
using UnityEngine;

public class BBLayoutPage : MonoBehaviour
{
	public int startTokenIndex;
	public int endTokenIndex;
	
	public GameObject wordPrefab;	
	public float pageWidth = 300f;
	public float pageHeight = 460f;
	
	BBLayoutWord referenceWord;
	/// <summary>
	/// Reusable line objects; lineIndex counts how many belong to the current layout and grows the
	/// list when every entry is in use.
	/// </summary>
	BBArrayList lines = new BBArrayList();
	/// <summary>
	/// Word objects parented to this page; wordIndex counts those in use, and a zero wordIndex is
	/// how addNewLine, addClearLine and addLinebreak tell that the page is still empty.
	/// </summary>
	BBArrayList words = new BBArrayList();
	BBArrayList subViews = new BBArrayList();
	
	public BBTextAlignment textAlignment = BBTextAlignment.JUSTIFY;
		
	public Font font;
	public bool dynamicFonts = true;
	public float fontSize = 8f;
	public float fontScaleFactor = 1.0f;
	public bool dropShadow;
	
	/// <summary>
	/// Distance between line tops: the height given to clear plus lineHeightAddition.
	/// </summary>
	float lineHeight;
	Vector3 lineInsertion;
	/// <summary>
	/// Kept so addSpacer can measure how far the pen has moved down.
	/// </summary>
	Vector3 lineInsertionStart;
	
	int lineIndex;
	int wordIndex;
	int lineHeightAddition;
	
	BBLayoutLine currentLine;
	
	public int pageNumber;
	public int pageCount;
	
	public bool isPlaceholder;
	
	/// <summary>
	/// Shows the page bounds in the editor as a translucent magenta box with an inset outline.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = new Color(1,0,1,0.25f);
		Gizmos.DrawCube(transform.position,new Vector3(pageWidth,pageHeight,1));
		Gizmos.DrawWireCube(transform.position,new Vector3(pageWidth,pageHeight,1));
		Gizmos.DrawWireCube(transform.position,new Vector3(pageWidth - 3,pageHeight - 3,1));
	}
	
	void Start()
	{
		// Overrides any inspector value; addWord and addButtonView read the dynamic-font flag from
		// BBFontController instead.
		dynamicFonts = false;
		BBNotificationServer.instance.addObserver(gameObject, "BBUpdateFont");
	}
	
	/// <summary>
	/// Must run before clear, which takes its first line from this list: it creates ten lines and
	/// twenty words from wordPrefab. Without a prefab it stops after the lines, leaving the word
	/// pool empty and lineHeightAddition at zero.
	/// </summary>
	public void setup()
	{
		int i = 0;
		for(i = 0; i < 10; i++) {
			BBLayoutLine newLine = new BBLayoutLine();
			lines.Add(newLine);	
		}
		
		if(wordPrefab == null) {
			print ("NO WORD PREFAB IN LAYOUT PAGE");
			return;
		}
		for(i = 0; i < 20; i++) {
			
						
			GameObject word = (GameObject)GameObject.Instantiate(wordPrefab);
			word.name = "word " + words.Count;
			word.transform.parent = transform;
			
			BBLayoutWord bbWord = (BBLayoutWord)word.GetComponent(typeof(BBLayoutWord));
			
			words.Add(bbWord);
		}
		
		lineIndex = 0;
		wordIndex = 0;
		
		lineHeightAddition = 5;
	}
	
	/// <summary>
	/// Line spacing becomes newLineHeight plus lineHeightAddition (12 + 5 = 17). The pen returns to
	/// (-pageWidth/2, pageHeight/2) and the first line opens there, so pageWidth must already be
	/// set. Every pooled word is hidden and emptied so leftover words stay invisible.
	/// </summary>
	public void clear(float newLineHeight)
	{
		lineHeight = newLineHeight;
		lineHeight += lineHeightAddition;
		
		lineInsertion = Vector3.zero;
		lineInsertion.x -= pageWidth / 2;
		lineInsertion.y += pageHeight / 2;
		
		lineInsertionStart = lineInsertion;
		lineIndex = 0;
		wordIndex = 0;
		
		currentLine = nextAvailableLine();
		
		foreach(BBLayoutWord word in words) {
			word.gameObject.SetActive(false);
			word.textMesh.text = String.Empty;
		}
		
		subViews.Clear();
		
	}
	
	/// <summary>
	/// When every pooled word is in use, one more is instantiated. With dynamic fonts the scale
	/// factor is applied after setFontSize, which resets scale to one, so this order keeps the
	/// factor.
	/// </summary>
	public BBLayoutWord nextAvailableWord()
	{
		if(wordIndex == words.Count) {
			
			GameObject word = (GameObject)GameObject.Instantiate(wordPrefab);
			word.name = "word " + words.Count;
			word.transform.parent = transform;
			
			BBLayoutWord bbWord = (BBLayoutWord)word.GetComponent(typeof(BBLayoutWord));
			
			words.Add(bbWord);
		}
		
		BBLayoutWord theWord = words[wordIndex++] as BBLayoutWord;
		theWord.gameObject.SetActive(true);
		
		if(BBFontController.instance.dynamicFonts) {
			theWord.setFontSize(fontSize);
		
			theWord.transform.localScale = Vector3.one * fontScaleFactor;
		} else {
		
			theWord.setStaticFontSize(fontSize);
		}
		
		return theWord;
	}
	
	/// <summary>
	/// Reinitialises the next pooled line at the current pen position with the page's width,
	/// alignment and height. The space width is the line height divided by six and truncated: 17
	/// gives 2, which the check replaces with 6, while 36 gives 6 and stays.
	/// </summary>
	public BBLayoutLine nextAvailableLine()
	{
		if(lineIndex == lines.Count) {
			BBLayoutLine newLine = new BBLayoutLine();
			lines.Add(newLine);	
		}
		
		BBLayoutLine theLine = lines[lineIndex] as BBLayoutLine;
		theLine.width = pageWidth;
		theLine.clearToPoint(lineInsertion);
		theLine.textAlignment = textAlignment;
		theLine.height = lineHeight;
		
		
		
		int addedSpace = (int)(lineHeight / 6);
		
		if(addedSpace < 5) {
			addedSpace = 6;
		}
		
		theLine.spaceWidth = addedSpace;
		lineIndex++;
		return theLine;
	}
	
	public bool addWord(string content)
	{
		BBLayoutWord aWord =  nextAvailableWord();
		aWord.textMesh.text = content;
		aWord.textMesh.font = font; 
		
		aWord.gameObject.renderer.material = font.material;
		
		// Under dynamic fonts the dropShadow flag also switches the mesh to bold style.
		if(BBFontController.instance.dynamicFonts) {
			if(dropShadow) {
				aWord.textMesh.fontStyle = FontStyle.Bold;
			} else {
				aWord.textMesh.fontStyle = FontStyle.Normal;
			}
		}
		
		aWord.dropShadow = dropShadow;
		
		if(currentLine.addWord(aWord)) {
			return true;
		}
		
		if(!addNewLine()) {
			//OUT OF SPOOONZ!!
			aWord.gameObject.SetActive(false);
			aWord.textMesh.text = String.Empty;
			
			return false;
		}
		
		// The result of this second attempt is not checked, so true is returned once a new line
		// was opened.
		currentLine.addWord(aWord);
		
		return true;
	}
	
	/// <summary>
	/// Moves the pen down one line height and opens a line there. It fails when less than a full
	/// line height would remain above the bottom: with pageHeight 460 and lineHeight 17, a new y of
	/// -220 gives -237 &lt; -230, so it returns false with the pen already moved.
	/// </summary>
	public bool addNewLine()
	{
		if(wordIndex == 0) {
			//no need
			return true;
		}
		
		lineInsertion.y -= lineHeight;
		
		if(lineInsertion.y -  lineHeight < pageHeight / -2) {
			return false;
		}
		
		currentLine = nextAvailableLine();
		return true;
		
	}
	
	/// <summary>
	/// The trailing clear-line gap is added first, so addSpacer counts it as used height. Only the
	/// first lineIndex lines are laid out.
	/// </summary>
	public void layoutLines()
	{
		addClearLine();
		
		int i = 0;
		for(i = 0; i < lineIndex; i++) {
			BBLayoutLine theLine = (BBLayoutLine)lines[i];
			theLine.layout();
		}
	}
	
	/// <summary>
	/// The free height is the page height minus the distance the pen has travelled. With 460 and
	/// 300 used, 160 is free, contentTop is 230 - 300 = -70, and the spacer goes at -70 - 80 =
	/// -150, midway to the bottom at -230. Nothing is shown below the configured cutoff.
	/// </summary>
	public void addSpacer()
	{
		
		float contentHeight = lineInsertionStart.y - lineInsertion.y;
		
		float free = pageHeight - contentHeight;
		
		Vector3 contentTop = Vector3.zero;
		contentTop.y = pageHeight / 2.0f - contentHeight;
		
		if(free < BBConfigManager.instance.floatForKey("unitySpacerPositionCutoff")) {
			return;
		}
		
		//page to local
		Vector3 spacerPos = contentTop;
		spacerPos.x = 0f;
		spacerPos.z = 0f;
		
		//go in the middle
		spacerPos.y -= free / 2.0f;
		
		BBSpacerController.instance.showTextureAtPoint(spacerPos, gameObject);
	}
	
	/// <summary>
	/// Adds a third of a line height of gap without opening a line. Like addNewLine, it returns
	/// false when less than a line height would remain, and the pen stays moved.
	/// </summary>
	public bool addClearLine()
	{
		if(wordIndex == 0) {
			//no need
			return true;
		}
		
		lineInsertion.y -= lineHeight / 3;
		
		if(lineInsertion.y -  lineHeight < pageHeight / -2) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Always returns true; the current line is flagged only once something has been placed on the
	/// page.
	/// </summary>
	public bool addLinebreak()
	{
		if(wordIndex == 0) {
			//no need
			return true;
		}
		
		currentLine.linebreak = true;
		return true;
	}
	
	public bool addIndent()
	{
		currentLine.addIndent(30);
		return true;	
	}
	
	/// <summary>
	/// Follows the same fit-or-new-line flow as addWord. The subview is parented to the page before
	/// any check, but it is added to subViews only when it is placed.
	/// </summary>
	public bool addButtonView(BBLayoutImage subview, string word)
	{
		subview.transform.parent = transform;
		
		BBLayoutWord aWord =  nextAvailableWord();
		aWord.textMesh.text = word;
		aWord.textMesh.font = font; 
		
		aWord.gameObject.renderer.material = font.material;
		
		if(BBFontController.instance.dynamicFonts) {
			if(dropShadow) {
				aWord.textMesh.fontStyle = FontStyle.Bold;
			} else {
				aWord.textMesh.fontStyle = FontStyle.Normal;
			}
		}
		
		aWord.dropShadow = dropShadow;
		
		if(currentLine.addButtonView(subview, aWord)) {
			subViews.Add(subview);
			return true;
		}
		
		if(!addNewLine()) {
			//OUT OF SPOOONZ!!
			aWord.gameObject.SetActive(false);
			aWord.textMesh.text = String.Empty;
			
			return false;
		}
		
		currentLine.addButtonView(subview, aWord);
		subViews.Add(subview);
		
		return true;
	}
	
	/// <summary>
	/// The configured space above is added unless the page is empty. The image is rejected if its
	/// full height would pass the bottom, and the space-above shift stays. Otherwise its centre
	/// sits half its height below the pen: a pen at y 100 with finalHeight 80 gives 60.
	/// </summary>
	public bool addImageView(BBInlineImage theImage)
	{
		
		if(wordIndex > 0) {
			lineInsertion.y -= BBConfigManager.instance.floatForKey("imageSpaceAbove");
		}
		
		if((lineInsertion.y -  theImage.finalHeight) < pageHeight / -2) {
			return false;
		}
		
		float startY = pageHeight / 2.0f;
		float yDiff = startY - lineInsertion.y;
		
		// x stays 0, so the image is centred horizontally on the page.
		Vector3 placePoint = Vector3.zero;
		
		// yDiff is measured from the top edge and subtracted back from it, so this equals the
		// pen's y.
		placePoint.y = startY - yDiff;
		placePoint.y -= theImage.finalHeight / 2.0f;
		
		theImage.transform.parent = transform;
		theImage.transform.localPosition = placePoint;
		// Lets the image place its collider if it has a placeRemoteCollider receiver; it is not an
		// error if none does.
		theImage.gameObject.SendMessage("placeRemoteCollider", SendMessageOptions.DontRequireReceiver);
		
		lineInsertion.y -= theImage.finalHeight;
		
		lineInsertion.y -= BBConfigManager.instance.floatForKey("imageSpaceBelow");
		// The current line restarts below the image and its space below, so following words flow
		// under it.
		currentLine.clearToPoint(lineInsertion);
		
		return true;
	
	}
	
	
	
}
