/*
 * Splits one section's token list into pages, filling one page per layoutNextPage call. A token is
 * a string (a word), a BBStoryLink (a button) or a BBHashTable tag that changes font, alignment,
 * breaks, images or filtering. tokenIndex is the cursor shared across calls and advances when a
 * token is handled, so a token that does not fit opens the next page. prepareLayout must run
 * first. Pages are reused by slot, instantiated when the list is short, and positioned by
 * orientation, and one shared placeholder page can pad the spread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BBLayoutSection
{
	public float pageWidth = 400.0f;
	public float pageDistance;
	public float columnDistance;
	
	/// <summary>
	/// Only the first pageIndex entries, plus any inserted placeholder, belong to the current
	/// layout.
	/// </summary>
	public BBArrayList pages = new BBArrayList();
	
	public GameObject pagePrefab;	
	public GameObject placeholderPrefab;	
	public GameObject wordPrefab;
	public GameObject pageHolder;
	
	public BBLayoutLinkManager linkManager;
	public BBLayoutImageManager imageManager;
	
	public Font normalFont;
	public Font boldFont;
	public Font italicFont;
	public Font currentFont;
	
	public float fontSize;
	public float fontScaleFactor;
	/// <summary>
	/// Pages laid out so far, which is also the slot of the next page; pageCount returns it.
	/// </summary>
	public int pageIndex; 
	
	public BBTextAlignment textAlignment;
	
	public float lineHeight;
	bool boldRequiresDropshadow = false;
	bool bold;
	
	/// <summary>
	/// Page on which a pagebreak tag was seen; if that same page later runs out of room, it is
	/// rebuilt with forceAllPageBreaks set.
	/// </summary>
	BBLayoutPage pageBreakPage;
	BBLayoutPage thisPage;
	
	/// <summary>
	/// One shared instance, created on first use and reused for every insertion.
	/// </summary>
	BBLayoutPage placeholderPage;
	
	/// <summary>
	/// While set, pagebreak tags end the page instead of only being recorded.
	/// </summary>
	bool forceAllPageBreaks = false;
	
	/// <summary>
	/// True when the last handled tag indented, so the next page opens with an indent.
	/// </summary>
	public bool lastTagWasIndent = false;
	
	
	public BBSection section;
	
	public BBLayoutPage pageAtIndex(int aPageIndex)
	{
		return pages[aPageIndex] as BBLayoutPage;
	}
	
	public int pageCount()
	{
		return pageIndex;
	}
	
	public void insertPlaceholderAtBeginning()
	{
		insertPlaceholder(0);
	}
	
	public void addPlaceholderToEnd()
	{
		insertPlaceholder(pageIndex);
	}
	
	/// <summary>
	/// Inserts the shared placeholder into the list at index and counts it in pageIndex.
	/// </summary>
	public void insertPlaceholder(int index)
	{
		
		if(placeholderPage == null) {
			GameObject aPage = GameObject.Instantiate(placeholderPrefab) as GameObject;
			aPage.name = "placeholderPage";
			aPage.transform.parent = pageHolder.transform;
			
			placeholderPage = (BBLayoutPage)aPage.GetComponent(typeof(BBLayoutPage));
		}
		
		pages.Insert(index, placeholderPage);
		
		positionPageAtIndex(placeholderPage, pageIndex);
			
		pageIndex++;
	}
	
	
	/// <summary>
	/// pageIndex is zeroed before parkUnused, so every pooled page is parked. The placeholder is
	/// also taken out of the list, so it is present only when it is inserted again.
	/// </summary>
	public void prepareLayout(BBSection theSection)
	{
		section = theSection;
		tokenIndex = 0;
		pageIndex = 0;
		parkUnused();
	
		BBSpacerController.instance.clearSpacers(section.sectionID);
	
	
		pages.Remove(placeholderPage);
		parkPage(placeholderPage);
		
		forceAllPageBreaks = false;
		
		lastTagWasIndent = false;
		
		linkManager.clearLinks();
			
	}
	
	/// <summary>
	/// When the section is one real page followed by the placeholder, their slots are swapped.
	/// Spacers are cleared first because positionPageAtIndex adds one again for the real page.
	/// </summary>
	public void flipPages()
	{
		
		if(pageIndex == 2 && pageAtIndex(1).isPlaceholder) {
			
			BBSpacerController.instance.clearSpacers(section.sectionID);
			
			positionPageAtIndex(pageAtIndex(0), 1);
			positionPageAtIndex(pageAtIndex(1), 0);
			
			//well, that was easier than i thought it'd be :)
		}
	}
		
	/// <summary>
	/// Restores the defaults at the start of each page: justified text, normal font, not bold and
	/// no recorded pagebreak page.
	/// </summary>
	public void resetPageLayout()
	{
		pageBreakPage = null;
		
		textAlignment = BBTextAlignment.JUSTIFY;
		currentFont = normalFont;
		
		boldRequiresDropshadow = false;
		bold = false;
		boldRequiresDropshadow = true;
	}
	
	/// <summary>
	/// Cursor into section.tokenList; it persists between layoutNextPage calls.
	/// </summary>
	int tokenIndex;
	/// <summary>
	/// Set to BBConfigManager.checkFilter's result for each filter tag; while true, every other
	/// token is consumed without being placed.
	/// </summary>
	bool filterIsActive;
	
	/// <summary>
	/// Returns true while tokens remain after this page. A token that cannot be placed ends the
	/// page and starts the next call. On a page that saw a pagebreak, the page is instead cleared
	/// and rebuilt from startToken with forceAllPageBreaks set, so it now ends at that pagebreak.
	/// </summary>
	public bool layoutNextPage()
	{
		
		
		if(tokenIndex == section.tokenList.Count) {
			return false;
		}
		
		forceAllPageBreaks = false;
		resetPageLayout();
		
		thisPage = nextAvailablePage();
		
		if(thisPage == null) {
			return false;
		}
		
		object token;
		
		bool tokenHandled = false;
		
		int startToken = tokenIndex;
		// Saved so a rebuilt page gets back the indent it started with.
		bool startsIndented = lastTagWasIndent;
		
		if(lastTagWasIndent) {
			thisPage.addIndent();	
		}
		
		while(tokenIndex < section.tokenList.Count) {
			lastTagWasIndent = false;
			token = section.tokenList[tokenIndex];
			tokenHandled = false;
			
			if(token is BBHashTable) {
				
				//record
				if(handleTag(token as BBHashTable)) {
					tokenHandled = true;
				}
			}
			
			// Checked after tag handling, so a filter tag can turn the filter off at its own
			// token.
			if(filterIsActive) {
				tokenIndex++;
				continue;
			}
			
			if(token is string) {
				if(thisPage.addWord(token as string)) {
					tokenHandled = true;
				}
			}
				
			if(token is BBStoryLink) {
				if(handleLink(token as BBStoryLink)) {
					tokenHandled = true;
				}
			}	
			
			if(tokenHandled) {
				tokenIndex++;
				continue;
			}
			
			if(pageBreakPage == thisPage) {
				forceAllPageBreaks = true;
				resetPageLayout();
				tokenIndex = startToken;
				resetPage(thisPage);
				if(startsIndented) {
					thisPage.addIndent();
				}
				
				continue;
			}
			
			// The unplaced token stays at tokenIndex for the next page.
			break;
			
		}
		
		
		// Once the tokens run out, the last line is marked as a break.
		if(tokenIndex >= section.tokenList.Count) {
			thisPage.addLinebreak();
		}
		
		thisPage.layoutLines();
		positionPageAtIndex(thisPage, pageIndex);
		
		
		pageIndex++;
		
		if(tokenIndex < section.tokenList.Count) {
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// A page is created only when the list holds exactly pageIndex pages. Either way, the page is
	/// reset with the current style.
	/// </summary>
	public BBLayoutPage nextAvailablePage()
	{
		
					
		if(pageIndex == pages.Count) {
			GameObject aPage = GameObject.Instantiate(pagePrefab) as GameObject;
			aPage.name = "page_" + pageIndex;
			aPage.transform.parent = pageHolder.transform;
			
			BBLayoutPage page = (BBLayoutPage)aPage.GetComponent(typeof(BBLayoutPage));
			
			page.pageWidth = pageWidth;

			page.setup();
			
			pages.Add(page);
	
		}
		
		BBLayoutPage thePage = pages[pageIndex] as BBLayoutPage;
		resetPage(thePage);
		return thePage;
	}
	
	/// <summary>
	/// pageWidth is assigned before clear because clear derives the pen start from it. A drop
	/// shadow is used only for bold text.
	/// </summary>
	public void resetPage(BBLayoutPage thePage)
	{
		thePage.font = currentFont;
		thePage.fontSize = fontSize;
		thePage.fontScaleFactor = fontScaleFactor;
		thePage.dropShadow = false;
		thePage.pageWidth = pageWidth;
		
		if(bold) {
			thePage.dropShadow = boldRequiresDropshadow;
		}
		
		thePage.textAlignment = textAlignment;
		thePage.clear(lineHeight);
		
	}
	
	/// <summary>
	/// In landscape, slots pair into spreads around a shared base: slot 2 sits at 2*pageDistance -
	/// columnDistance and slot 3 at 2*pageDistance + columnDistance. In portrait, each slot is
	/// 2*columnDistance further right. Real pages get a spacer.
	/// </summary>
	public void positionPageAtIndex(BBLayoutPage thePage, int index)
	{
		
		Vector3 thePos = Vector3.zero;
		
		if(BBOrientationController.instance.isLandscape) {
		
			if(index % 2 == 0) {
				//left page
				thePos.x += pageDistance * index;
				thePos.x -= columnDistance;
			} else {
				thePos.x += pageDistance * (index - 1);
				thePos.x += columnDistance;
				
				//right page
			}
			
		} else {
				thePos.x += columnDistance * 2 * index;
				
		}
		
			
		thePage.gameObject.transform.localPosition = thePos;
		thePage.pageNumber = index+1;
		thePage.pageCount = pageIndex;
		
		if(!thePage.isPlaceholder) {
			thePage.addSpacer();
		}
	}
	
	public void parkUnused()
	{
		int i =0;
		for(i = pageIndex; i < pages.Count; i++) {
			BBLayoutPage toBeParked = pages[i] as BBLayoutPage;
			parkPage(toBeParked);
			
		}
	}
		
	public void parkPage(BBLayoutPage thePage)
	{
		if(thePage == null) {
			return;	
		}
		
		// Parking moves the page 1000 units down; it does not deactivate it.
		thePage.gameObject.transform.localPosition = Vector3.down * 1000;
	}
	
	/// <summary>
	/// A link shows as its button, labelled with the last entry of its link words.
	/// </summary>
	public bool handleLink(BBStoryLink link)
	{
		BBLayoutImage button = linkManager.buttonForStorylink(link);
		
		string linkWord = link.linkWords[link.linkWords.Count-1] as string;
		return thisPage.addButtonView(button, linkWord);
	}
	
	/// <summary>
	/// The achievement is recorded even when no image object comes back, and a missing image counts
	/// as handled so layout goes on.
	/// </summary>
	public bool handleImage(BBHashTable record)
	{
		BBInlineImage image = imageManager.imageForRecord(record);
		
		BBAchievementController.instance.gainAchievementWithImage(record["value"] as string);
		
		if(image == null) {
			return true;
		}

		return thisPage.addImageView(image);
	}
	
	/// <summary>
	/// Returns true when the tag was consumed on this page and false when the page must end. While
	/// a filter is active, all non-filter tags are ignored. Types with no matching branch, and font
	/// tags, reach the final return and count as handled.
	/// </summary>
	public bool handleTag(BBHashTable record)
	{
		string type = record["type"] as string;
		
		if(type == "filter") {
			Debug.Log("check filter in layout");
			
			filterIsActive = BBConfigManager.checkFilter(record);
			
			return true;
		}
		
		if(filterIsActive) {
			return true;
		}
		
		// lastTagWasIndent carries the paragraph indent over if the page ends right after this
		// tag.
		if(type == "parabreak") {
			thisPage.addLinebreak();
			thisPage.addClearLine();
			thisPage.addNewLine();
			thisPage.addIndent();
			
			lastTagWasIndent = true;
			return true;
		}
		
		if(type == "linebreak") {
			thisPage.addLinebreak();
			return true;
		}
		
		if(type == "indent") {
			thisPage.addIndent();
			lastTagWasIndent = true;
			return true;
		}
		
		if(type == "clearline") {
			thisPage.addLinebreak();
			thisPage.addClearLine();
			thisPage.addNewLine();
			return true;
		}
		
		if(type == "image") {
			return handleImage(record);
		}
		
		// Each font tag resets to normal first, so any value other than italic or bold returns to
		// normal text.
		if(type == "font") {
			
			currentFont = normalFont;
			bold = false;
			thisPage.dropShadow = false;
			
			string checkType = record["value"] as string;
			
			if(checkType == "italic") {
				currentFont = italicFont;
			}
			
			if(checkType == "bold") {
				currentFont = boldFont;
				bold = true;
				thisPage.dropShadow = boldRequiresDropshadow;
			}
			
			thisPage.font = currentFont;
			
		}
		
		// Always ends the page after consuming itself; clearing pageBreakPage prevents a rebuild.
		if(type == "forcePagebreak") {
			pageBreakPage = null;
			tokenIndex++;
			return false;
		}
			
		if(type == "pagebreak") {
			
			if(forceAllPageBreaks) {
				tokenIndex++;
				return false;
			}
			
			pageBreakPage = thisPage;
			
			return true;
			
		}
		
		// Any value other than left or center means justified.
		if(type == "align") {
			
			textAlignment = BBTextAlignment.JUSTIFY;
			
			string checkType = record["value"] as string;
			
			if(checkType == "left") {
				textAlignment = BBTextAlignment.LEFT;
			}
			
			if(checkType == "center") {
				textAlignment = BBTextAlignment.CENTER;
			}
			
			thisPage.textAlignment = textAlignment;
			
			return true;
		}
		
		return true;
	}
}
