/*
 * Runs the reading screen: it loads the book and section if needed, lays the section out, and
 * keeps the page flipper, links and notifications in step. Every reflow happens one frame later in
 * reflowNextFrame, which lays out and places lines, clamps the flipper's index, runs queued
 * completion actions and posts reflow notifications. Following a link fades the lines out, waits a
 * quarter second, then turns to the target. The target either runs a special action, ends at the
 * main menu, or reflows and flips toward the new section.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BBMasterLayout : MonoBehaviour
{
	public BBGameController gameController;
	public GameObject gameControllerPrefab;
	public GameObject configControllerPrefab;
	
	public BBPageFlipper pageFlipper;
	
	public Color fontColor;
	public Color headerFontColor;
	
	public BBMultiPassLayoutSection layoutSection;
	public int sectionID;
	
	float fontSize;
	public float startXOffset;
	
	public int pageCount;
	
	public BBLayoutLinkManager linkManager;
	public BBLayoutImageManager imageManager;
	
	public string bookName;
	
	public float portraitFontScaleFactor;
	
	/// <summary>
	/// Guards setSectionNeedsReflow until reflowNextFrame finishes; reflowWithSection and
	/// BBUpdateFont start reflows without checking it.
	/// </summary>
	public bool needsReflow = false;
	public bool reflowingNow = false;
	
	/// <summary>
	/// Set by linkActionTo so the next finished reflow posts a fade-in instead of plain visibility.
	/// </summary>
	bool layoutLineNeedsFadeIn = false;
	
	public bool modifyCharacter = true;
	public BBGoBackButton goBackButton;
	
	float fontScaleFactor = 1f;
	
	void Start()
	{
		// The book must load before its image metadata is read, and the section must load before
		// the first reflow.
		gameController = BBGameController.instance;
		linkManager.linkDelegate = this;
		
		if(BBGameController.instance.book == null) {
			BBGameController.loadMainBook();
		}
		imageManager.imageMeta = gameController.book.imageMeta;
		
			
		BBNotificationServer.instance.addObserver(gameObject, "BBUpdateFont");
		BBNotificationServer.instance.addObserver(gameObject, "BBSkinDidChange");
		
		if(gameController.section == null) {
			gameController.loadCurrentCharacterSection();
		}
		
		updateFont();
		
		setSectionNeedsReflow();
		
	}
	
	public void BBSkinDidChange() {
		imageManager.clearCache();
		setSectionNeedsReflow();
	}
	
	bool isForceUpdate = true;
	
	public void forceUpdate()
	{
		if(isForceUpdate){ return; }
		
		isForceUpdate = true;
		
		
	}
	
	
	/// <summary>
	/// Specific negative IDs either store a difficulty choice in player preferences or open a
	/// configured link and leave for the main menu. IDs from -299 to -201 also open the more-books
	/// link but stay on this screen. Every other ID does nothing.
	/// </summary>
	public void handleSpecialSection(int sectionID)
	{
		if(sectionID == -100) {
			PlayerPrefs.SetString("BBCharacterCreateDifficulty", "DifficultyLevelClassic");
			return;
		}
		
		if(sectionID == -101) {
			PlayerPrefs.SetString("BBCharacterCreateDifficulty", "DifficultyLevelBookworm");
			return;
		}
		
		if(sectionID == -102) {
			PlayerPrefs.SetString("BBCharacterCreateDifficulty", "DifficultyLevelNovice");
			return;
		}
		
			
		if(sectionID == -900) {
			
			string url = BBConfigManager.instance.stringForKey("problemReportLink");
			
			if(url != null) {
				Application.OpenURL(url);
				goToMainMenu();
			}
			
			return;
		}
		
		if(sectionID == -300) {
			BBConfigManager.openReviewLink();
			goToMainMenu();
			return;
		}
		
		if(sectionID == -200) {
			BBConfigManager.openMoreBooksLink();
			goToMainMenu();
			return;
		}
		
		if(sectionID > -200) {return;}
		if(sectionID <= -300) {return;}
		
		
		BBConfigManager.openMoreBooksLink();
		
	}
		
	public void jumpToSection(int sectionID)
	{
		imageManager.clearCache();
		linkActionTo(sectionID);
	}
	
	/// <summary>
	/// turnto runs 0.25 seconds after the fade-out notification, and layoutLineNeedsFadeIn makes
	/// the following reflow post the fade-in.
	/// </summary>
	public void linkActionTo(int sectionID)
	{
		imageManager.clearCache();
		BBNotificationServer.instance.postNotification("BBLayoutLineShouldFadeOut");
		
		layoutLineNeedsFadeIn = true;
			
		BBAnimationHelper.playAfterDelay(this, 0.25f, () => {
			turnto(sectionID);
        });
	}

	public void rollDidComplete()
	{
		gameController.autoSave();
		
		reflowWithSection(gameController.section);
		
		linkManager.refreshLinks();
	}
	
	/// <summary>
	/// IDs below -1 never change section. -1 posts an ending notification chosen by nonGameBook and
	/// leaves for the main menu. Other IDs reflow and flip forward only when the new ID is larger;
	/// equal IDs flip backward.
	/// </summary>
	public void turnto(int sectionID)
	{
		
		
		// Captured before changeSection so the flip direction compares the old and new IDs.
		int currentSection = gameController.section.sectionID;
		
		if(sectionID < -1) {
			handleSpecialSection(sectionID);
			
			return;
		}
		
		gameController.changeSection(sectionID);
		
		if(sectionID == -1) {
			
			if(!gameController.nonGameBook) {
				BBNotificationServer.instance.postNotification("BBPlayTheEnd");
			} else {
				BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
			}
			handleDeath();
			return;
			
		}
		
		reflowWithSection(gameController.section);
		
		if(sectionID > currentSection) {
			pageFlipper.doSectionChangeFlip(true);
		} else {
			pageFlipper.doSectionChangeFlip(false);
		}
		
		Invoke("preloadNextSections", 0.5f);
		
	}
	
	public void handleDeath()
	{
		goToMainMenu();
	}
	
	public void goToMainMenu()
	{
		
		BBSceneLoadController loadController = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		loadController.loadLevelInBackground("mainMenu");
	}
	
	public void preloadNextSections()
	{
		gameController.autoSave();
		linkManager.preloadLinkSections();
		
	}
	
	
	/// <summary>
	/// The stored size (default 10) times the aspect scale, e.g. 10 * 1.5 = 15. The word pool keeps
	/// it as an int, and updateLayoutValues later derives line height from it.
	/// </summary>
	public void updateFont()
	{
		linkManager.linkScaleFactor = BBOrientationController.instance.aspectScale;
		
		fontSize = PlayerPrefs.GetFloat("BBFontSize", 10f) * BBOrientationController.instance.aspectScale;
		
		BBWordPool.instance.fontSize = (int)fontSize;
	}
	
	/// <summary>
	/// Remembers the flipper's page and restores it after the reflow, clamped to the last page if
	/// the section got shorter. Configs are not reapplied.
	/// </summary>
	public void BBUpdateFont()
	{
		updateFont();
		
		if(gameController != null && gameController.section != null) {
			
			int tempPageIndex = pageFlipper.pageIndex;
		
			
			reflowCompletionActions.Add(() => {
				
				if(tempPageIndex < pageCount) {
					pageFlipper.pageIndex = tempPageIndex;
				} else {
					pageFlipper.pageIndex = pageCount - 1;	
				}
				
				pageFlipper.resetCameraToIndex();
				linkManager.notifyLinks();
			
			
			});
			
			StartCoroutine(reflowNextFrame(false));
			
			pageFlipper.updatePageMarker();
			
			
		}
		
		
		
	}
	
	/// <summary>
	/// Lowers the stored size by one, broadcasts the change and reschedules itself every 10
	/// seconds.
	/// </summary>
	public void testFont()
	{
		fontSize = PlayerPrefs.GetFloat("BBFontSize", 10f);
		fontSize--;
		PlayerPrefs.SetFloat("BBFontSize", fontSize);
			
		BBNotificationServer.instance.postNotification("BBUpdateFont");
		
		Invoke("testFont", 10f);
	}
	
	public float fullWidth()
	{
		return BBOrientationController.screenWidth;
	}
	
	/// <summary>
	/// Run once at the end of the next reflow, then cleared.
	/// </summary>
	List<Action> reflowCompletionActions = new List<Action>();
	
	public void setSectionNeedsReflow(Action completion)
	{
		reflowCompletionActions.Add(completion);
		setSectionNeedsReflow();
	}
	
	public void setSectionNeedsReflow()
	{
		setSectionNeedsReflow(true);	
	}
	
	/// <summary>
	/// Only one reflow is queued; needsReflow is cleared near the end of reflowNextFrame.
	/// </summary>
	public void setSectionNeedsReflow(bool applyConfigs)
	{

		
		
		if(needsReflow) { return; }
		
		needsReflow = true;
		
		StartCoroutine(reflowNextFrame(applyConfigs));
		
	}
	
	
	IEnumerator reflowNextFrame(bool applyConfigs)
	{
		yield return null;
		
		if(applyConfigs) {
			gameController.section.applyConfigs();
		}
		
		updateLayoutValues();
		
		sectionID = gameController.section.sectionID;
		
		layoutSection.layout(gameController.section);
		
		Vector3 startPosition = Vector3.zero;
		startPosition.x += startXOffset;
		
		layoutSection.placeLines(startPosition);

		pageCount = layoutSection.pageCount;
		
		//hack to fix doublepages
		if(BBOrientationController.instance.isLandscape) {
			// In landscape the flipper counts spreads: 5 pages gives (int)3.0 = 3, and 4 gives
			// (int)2.5 = 2.
			float pages = (pageCount/2f) + 0.5f;
			pageCount = (int)pages;
		}
		
		pageFlipper.updatePageMarker();
		
			// An index past the last page is clamped to it.
			if(pageCount > pageFlipper.pageIndex) {
				//fine
				
				pageFlipper.resetCameraToIndex();
			} else {
				
				
				pageFlipper.pageIndex = pageCount - 1;
				
				pageFlipper.resetCameraToIndex();
			}
		linkManager.notifyLinks();
		BBNotificationServer.instance.postNotification("BBSectionDidReflow");
		
		// Queued actions run after the flipper is clamped and BBSectionDidReflow is posted.
		foreach(Action thingWhatToDo in reflowCompletionActions) {
			thingWhatToDo();
		}
		
		reflowCompletionActions.Clear();
		
		needsReflow = false;
		
		BBNotificationServer.instance.postNotification("BBSectionReflowDidFinish");
		
		if(layoutLineNeedsFadeIn) {
			BBNotificationServer.instance.postNotification("BBLayoutLineShouldFadeIn");
			layoutLineNeedsFadeIn = false;
			
		} else {
			BBNotificationServer.instance.postNotification("BBLayoutLineShouldBeVisible");
		}
		
	}
	
	
	/// <summary>
	/// Starts a reflow with configs applied and no needsReflow check; it lays out whatever
	/// gameController.section holds one frame later.
	/// </summary>
	public void reflowWithSection(BBSection section)
	{
		StartCoroutine(reflowNextFrame(true));
	}
	
	void updateLayoutValues()
	{
		if(layoutSection == null) {
			isForceUpdate = true;
			
			layoutSection = new BBMultiPassLayoutSection();
			
		}
		
		// Line height is the pooled font size times spacing and scale, e.g. 15 * 1.0 * 1 = 15.
		BBLinePool.instance.lineHeight = BBWordPool.instance.fontSize * BBLinePool.instance.lineSpacing * fontScaleFactor;
		
		layoutSection.linkManager = linkManager;
		layoutSection.imageManager = imageManager;
		layoutSection.updateLayoutValues();
		
		pageFlipper.cameraPageDistance = layoutSection.pageDistance;
		
		return;
	
	}

}
