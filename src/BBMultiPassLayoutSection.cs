using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The paginating engine. layout() fills pooled lines with pooled words, link buttons and images;
/// placeLines() stacks the lines into pages of pageHeight and sets the pages pageDistance apart.
/// </summary>
public class BBMultiPassLayoutSection
{
	public BBLayoutLinkManager linkManager;
	public BBLayoutImageManager imageManager;
	
	public float pageDistance;
	public int pageCount;
	
	public int indentWidth = 30;
	
	float lineWidth;
	float pageHeight;
	float lineHeight;
	
	List<BBMultiPassLayoutLine> lines = new List<BBMultiPassLayoutLine>();
	List<BBLayoutItem> words = new List<BBLayoutItem>();
	List<BBLayoutImage> buttons = new List<BBLayoutImage>();
	
	BBMultiPassLayoutLine currentLine;
	BBTextAlignment textAlignment;
	bool filterIsActive;
	bool pendingPagebreak;
	
	public void updateLayoutValues()
	{
		lineWidth = BBLinePool.instance.lineWidth;
		pageHeight = BBLinePool.instance.pageHeight;
		lineHeight = BBLinePool.instance.lineHeight;
		
		// One screen per page, so the camera moved by this sees no neighbour.
		pageDistance = BBOrientationController.screenWidth;
	}
	
	public void layout(BBSection section)
	{
		BBWordPool.instance.returnWordsToPool(words);
		BBLinePool.instance.returnItemsToPool(lines);
		linkManager.clearLinks();
		words.Clear();
		lines.Clear();
		buttons.Clear();
		
		BBWordPool.instance.changeFont(BBTextStyle.NORMAL);
		textAlignment = BBTextAlignment.JUSTIFY;
		filterIsActive = false;
		pendingPagebreak = false;
		newLine();
		
		foreach(object token in section.tokenList) {
			BBHashTable record = token as BBHashTable;
			
			if(record != null && (record["type"] as string) == "filter") {
				filterIsActive = BBConfigManager.checkFilter(record);
				continue;
			}
			
			if(filterIsActive) {
				continue;
			}
			
			if(record != null) {
				handleTag(record);
			} else if(token is BBStoryLink) {
				handleLink(token as BBStoryLink);
			} else {
				addWord(nextWord(token as string), null);
			}
		}
		
		currentLine.line.linebreak = true;
		
		// A trailing empty line would only add a blank page.
		if(currentLine.line.totalWordWidth == 0) {
			lines.Remove(currentLine);
			BBLinePool.instance.returnItemToPool(currentLine);
		}
		
		foreach(BBMultiPassLayoutLine aLine in lines) {
			aLine.line.layout();
		}
		
		foreach(BBLayoutImage button in buttons) {
			button.adjustVerticalPlacement();
		}
	}
	
	/// <summary>
	/// Lines go down a page until the next one would pass pageHeight or is forced onto a new page. A
	/// page that overflows after a soft pagebreak ends at that break instead.
	/// </summary>
	public void placeLines(Vector3 startPosition)
	{
		int page = 0;
		int pageStart = 0;
		int softBreak = -1;
		float top = 0;
		
		for(int i = 0; i < lines.Count; i++) {
			bool full = top + lines[i].line.height > pageHeight;
			
			if(i > pageStart && (full || lines[i].forcePagebreak)) {
				if(full && softBreak > pageStart) {
					i = softBreak;
				}
				page++;
				pageStart = i;
				softBreak = -1;
				top = 0;
			}
			
			if(lines[i].softPagebreak) {
				softBreak = i;
			}
			
			float pageX = pageDistance * page;
			
			// Landscape shows two pages a screen: even pages on the left half, odd ones on the right.
			if(BBOrientationController.instance.isLandscape) {
				pageX = pageDistance * (page / 2) + pageDistance * (page % 2 * 2 - 1) / 4f;
			}
			
			lines[i].transform.localPosition = startPosition + new Vector3(pageX - lineWidth / 2, pageHeight / 2 - top, 0);
			
			top += lines[i].line.height;
		}
		
		pageCount = page + 1;
	}
	
	void newLine()
	{
		currentLine = BBLinePool.instance.nextAvailableLine();
		currentLine.clearLine();
		currentLine.gameObject.SetActive(true);
		currentLine.line.height = lineHeight;
		currentLine.line.textAlignment = textAlignment;
		
		// Spaces are a sixth of the line height, or 6 when that is under 5.
		currentLine.line.spaceWidth = (int)(lineHeight / 6);
		if(currentLine.line.spaceWidth < 5) {
			currentLine.line.spaceWidth = 6;
		}
		
		currentLine.softPagebreak = pendingPagebreak;
		pendingPagebreak = false;
		
		lines.Add(currentLine);
	}
	
	/// <summary>
	/// Ends the paragraph with a third of a line free under it. Nothing happens before the first word.
	/// </summary>
	void endLine()
	{
		if(words.Count == 0) {
			return;
		}
		currentLine.line.linebreak = true;
		currentLine.line.height += lineHeight / 3;
		newLine();
	}
	
	BBLayoutWord nextWord(string text)
	{
		BBLayoutWord word = BBWordPool.instance.nextAvailableWord(text);
		word.gameObject.SetActive(true);
		words.Add(word);
		return word;
	}
	
	/// <summary>
	/// Puts the word, and the button after it if there is one, on the current line or else on a new
	/// one.
	/// </summary>
	void addWord(BBLayoutWord word, BBLayoutImage button)
	{
		if(!addToCurrentLine(word, button)) {
			newLine();
			addToCurrentLine(word, button);
		}
	}
	
	bool addToCurrentLine(BBLayoutWord word, BBLayoutImage button)
	{
		word.transform.parent = currentLine.transform;
		if(button == null) {
			return currentLine.line.addWord(word);
		}
		button.transform.parent = currentLine.transform;
		return currentLine.line.addButtonView(button, word);
	}
	
	void handleLink(BBStoryLink link)
	{
		BBLayoutImage button = linkManager.buttonForStorylink(link);
		button.gameObject.SetActive(true);
		buttons.Add(button);
		
		int last = link.linkWords.Count - 1;
		for(int i = 0; i < last; i++) {
			addWord(nextWord(link.linkWords[i] as string), null);
		}
		addWord(nextWord(link.linkWords[last] as string), button);
	}
	
	/// <summary>
	/// An image takes a line of its own, centred, with the configured space above and below.
	/// </summary>
	void handleImage(BBHashTable record)
	{
		BBInlineImage image = imageManager.imageForRecord(record);
		BBAchievementController.instance.gainAchievementWithImage(record["value"] as string);
		
		if(currentLine.line.totalWordWidth > 0) {
			currentLine.line.linebreak = true;
			newLine();
		}
		
		float spaceAbove = BBConfigManager.instance.floatForKey("imageSpaceAbove");
		image.transform.parent = currentLine.transform;
		image.transform.localPosition = new Vector3(lineWidth / 2, -spaceAbove - image.finalHeight / 2, 0);
		currentLine.line.height = spaceAbove + image.finalHeight + BBConfigManager.instance.floatForKey("imageSpaceBelow");
		image.gameObject.SendMessage("placeRemoteCollider", SendMessageOptions.DontRequireReceiver);
		newLine();
	}
	
	void handleTag(BBHashTable record)
	{
		string type = record["type"] as string;
		string value = record["value"] as string;
		
		if(type == "parabreak") {
			endLine();
			currentLine.line.addIndent(indentWidth);
		}
		
		if(type == "linebreak" && words.Count > 0) {
			currentLine.line.linebreak = true;
		}
		
		if(type == "indent") {
			currentLine.line.addIndent(indentWidth);
		}
		
		if(type == "clearline") {
			endLine();
		}
		
		if(type == "image") {
			handleImage(record);
		}
		
		if(type == "font") {
			BBTextStyle style = BBTextStyle.NORMAL;
			if(value == "italic") {
				style = BBTextStyle.ITALIC;
			}
			if(value == "bold") {
				style = BBTextStyle.BOLD;
			}
			BBWordPool.instance.changeFont(style);
		}
		
		if(type == "align") {
			textAlignment = BBTextAlignment.JUSTIFY;
			if(value == "left") {
				textAlignment = BBTextAlignment.LEFT;
			}
			if(value == "center") {
				textAlignment = BBTextAlignment.CENTER;
			}
			// Lines already holding words keep the alignment they began with.
			if(currentLine.line.totalWordWidth == 0) {
				currentLine.line.textAlignment = textAlignment;
			}
		}
		
		// A soft break belongs to the next line begun, so the paragraph in progress is not cut.
		if(type == "pagebreak") {
			if(currentLine.line.totalWordWidth > 0) {
				pendingPagebreak = true;
			} else {
				currentLine.softPagebreak = true;
			}
		}
		
		if(type == "forcePagebreak") {
			if(currentLine.line.totalWordWidth > 0) {
				currentLine.line.linebreak = true;
				newLine();
			}
			currentLine.forcePagebreak = true;
		}
	}
}
