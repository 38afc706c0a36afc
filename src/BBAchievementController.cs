/*
 * Keeps one table of integer counts that holds both collected items and achievement "gained"
 * markers. The table is saved as JSON to a file in the documents directory and read back once. The
 * achievement definitions come from the game book, which is split into item achievements and image
 * achievements. Pickups, dice rolls, images, rescued strings and downloads all lead to
 * gainAchievement, which bumps the counts, notifies BBSteamController, can show a popup and then
 * saves. Gained achievements are also reported through the Unity Social API on iPhone, using IDs
 * built from gameCenterPrefix and a two-digit number. Item counts must load before the definitions
 * so that the gained checks during loading see saved progress.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
public class BBAchievementController:MonoBehaviour {
	/// <summary>
	/// Cached singleton, filled on the first access to instance.
	/// </summary>
	static BBAchievementController sharedInstance=null;
	/// <summary>
	/// Guards loadAchievements against running twice. reloadAchievements clears it, but nothing
	/// clears didLoadItems.
	/// </summary>
	bool didLoad=false;
	bool didLoadItems=false;
	/// <summary>
	/// Added to build Social achievement IDs in submitToGameCenter and removed again in
	/// achievementWithGameCenterID.
	/// </summary>
	public string gameCenterPrefix="HOH_";
	public List<BBAchievement> itemAchievements=new List<BBAchievement>();
	List<BBAchievement> imageAchievements=new List<BBAchievement>();
	/// <summary>
	/// Values are ints that the code casts back directly. Keys mix item gameIDs, achievement
	/// gameIDs, gain keys and reported Social identifiers.
	/// </summary>
	public BBHashTable allItemsCollected=new BBHashTable();
	public float achievementSpriteScaleFactor=0.5f;
	public bool testMode=false;
	public bool screenshotMode=false;
	public BBBook theBook;
	/// <summary>
	/// Used as a set (key equals value) of Social IDs already reported or loaded, so
	/// reportAchievementIdentifier skips them.
	/// </summary>
	public BBHashTable gamecenterAchievements=new BBHashTable();
	/// <summary>
	/// Every Social call is gated on this flag: reporting and downloading do nothing while it is
	/// false.
	/// </summary>
	bool authenticatedLocalPlayer=false;
	
	
	
	
	
	/// <summary>
	/// Finds the scene's controller on first use and loads items before achievements. It returns
	/// null (after a log) if none exists, so callers dereferencing instance would then throw.
	/// </summary>
	public static BBAchievementController instance {
		get {
			if (sharedInstance==null) {
				sharedInstance=FindObjectOfType(typeof(BBAchievementController)) as BBAchievementController;
				if (sharedInstance==null) {
					Debug.Log("Could not locate a BBAchievementController object. You have to have exactly one BBAchievementController in the scene.");
					return null;
				}
				
				sharedInstance.loadItems();
				sharedInstance.loadAchievements();
			}
			
			return sharedInstance;
		}
	}
	
	// Use this for initialization
	public void Start () {
		loadItems();
		loadAchievements();
		BBNotificationServer.instance.addObserver(gameObject,"BBGameSaveNotification");
	}
	/// <summary>
	/// Only scene index 1 schedules startGamecenter, with a 0.5 s delay. Every other level returns
	/// immediately.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		if (level!=1){
			return;	
		}
		Invoke("startGamecenter",0.5f);
	}
	public void initialCheckForAchievements() {
		checkItemAchievements(null);
	}
	/// <summary>
	/// Drops the definitions and the book so the book is looked up again from config. The collected
	/// counts are kept.
	/// </summary>
	public void reloadAchievements() {
		itemAchievements.Clear();
		imageAchievements.Clear();
		didLoad=false;
		theBook=null;
		loadAchievements();
	}
	/// <summary>
	/// Wraps each "achievement" and "imageAchievement" entry of the book in a BBAchievement.
	/// Anything already gained is resubmitted so the Social side catches up.
	/// </summary>
	public void loadAchievements () {
		if (didLoad) {
			return;
		}
		didLoad=true;
		// The book is resolved by the name stored under the config key "gamebookPrefix" only when
		// none is set.
		if (theBook==null) {
			string bookName=BBConfigManager.instance.stringForKey("gamebookPrefix");
			theBook=BBGameController.bookWithName(bookName);
		}
		
		string imgAchName=string.Empty;
		BBArrayList achievements=theBook.gameObjectsOfType("achievement");
		foreach(BBHashTable ach in achievements) {
			BBAchievement newAchievement=new BBAchievement(ach);
			itemAchievements.Add(newAchievement);
			
			if (hasGainedAchievement(newAchievement)) {
				submitToGameCenter(newAchievement);	
			}
				
				
		}
		
		// This local shares the field's name, which is why the add below goes through this.
		BBArrayList imageAchievements=theBook.gameObjectsOfType("imageAchievement");
		foreach(BBHashTable ach in imageAchievements) {
			BBAchievement newAchievement=new BBAchievement(ach);
			this.imageAchievements.Add(newAchievement);
			
			if (hasGainedAchievement(newAchievement)) {
				submitToGameCenter(newAchievement);	
			}
			imgAchName=imgAchName+",\""+newAchievement.gameID+"\"";
		}
	}
	
	/// <summary>
	/// Grants the lucky roller on three or more sixes and the unlucky roller on three or more ones.
	/// For example, rolls [6,6,6,2] give numberOf6s = 3 and only the lucky award. Each entry must
	/// be a boxed int, or the foreach cast throws.
	/// </summary>
	public void diceDidRollWithResults(BBArrayList results) {
		string luckyRoller=BBConfigManager.instance.stringForKey("luckyRollerAchievementGameID");
		string unluckyRoller=BBConfigManager.instance.stringForKey("unluckyRollerAchievementGameID");
		// Skips counting once both awards are owned.
		if (hasGainedAchievement(luckyRoller) && hasGainedAchievement(unluckyRoller)) {
			return;
		}
		int numberOf6s=0;
		int numberOf1s=0;
		foreach (int roll in results) {
			if (roll==6) {
				numberOf6s++;	
			}
			if (roll==1) {
				numberOf1s++;	
			}
		}
		
		if (numberOf6s>2) {
			gainAchievementWithID(luckyRoller,true);
		}
		
		if (numberOf1s>2) {
			gainAchievementWithID(unluckyRoller,true);
		}
	}
	
	public void didPickup(BBInventoryItem pickupItem,BBCharacter character) {
		incrementItem(pickupItem.gameID,pickupItem.quantity);
		checkItemAchievements(character);
	}
	
	/// <summary>
	/// A new key starts at the given quantity. An existing key adds to it, so 3 followed by +2
	/// stores 5.
	/// </summary>
	public void incrementItem(string gameID,int quantity) {
		if (!allItemsCollected.ContainsKey(gameID)) {
			allItemsCollected[gameID]=quantity;
			return;	
		}
		int oldQuantity=((int)allItemsCollected[gameID]);
		oldQuantity+=quantity;
		allItemsCollected[gameID]=oldQuantity;
		
	}
	
	public void saveItems() {
		BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(allItemsCollected),filepath());
	}
	
	/// <summary>
	/// Runs once. A missing file (null string) leaves the table empty, and each decoded value
	/// passes through intFromHashObject before it is stored.
	/// </summary>
	public void loadItems() {
		if (didLoadItems) {
			return;	
		}
		didLoadItems=true;
		string itemList=BBSystemHelper.stringWithContentsOfFile(filepath());
		if (itemList==null) {
			return;	
		}
		BBHashTable itemHash=(BBHashTable) BBJSONParser.JsonDecode(itemList);
		foreach (string key in itemHash.Keys) {
			allItemsCollected[key]=BBSystemHelper.intFromHashObject(itemHash[key]);
		}
	}
	
	/// <summary>
	/// Ascending order by numeric achievementID, used as the Sort comparison.
	/// </summary>
	static int compareAchievementIDs(BBAchievement a,BBAchievement b) {
		if (a.achievementID>b.achievementID) {
			return 1;	
		}
		if (a.achievementID<b.achievementID) {
			return -1;	
		}
		return 0;
	}
	
	/// <summary>
	/// Sorts the field in place and returns that same list, so callers share and can change it.
	/// </summary>
	public List<BBAchievement> imageAchievementList() {
		imageAchievements.Sort(compareAchievementIDs);
		return  imageAchievements;
	}
	
	/// <summary>
	/// With autoSortAchievements on, this returns the sorted field itself. Otherwise it builds a
	/// new list in the order given by the comma list "achievementOrder". Unknown IDs are skipped
	/// and achievements missing from the list are left out: "a,b,zz" with zz unknown gives [a, b].
	/// Entries are not trimmed, so spaces become part of the ID.
	/// </summary>
	public List<BBAchievement> itemAchievementList() {
		if (BBConfigManager.instance.boolForKey("autoSortAchievements")) {
			itemAchievements.Sort(compareAchievementIDs);
			return itemAchievements;
		}
		
		List<BBAchievement> orderedItems=new List<BBAchievement>();
		string itemOrder=BBConfigManager.instance.stringForKey("achievementOrder");
		
		string[] itemIDs=itemOrder.Split(","[0]);
		foreach (string itemID in itemIDs) {
			BBAchievement achievement=achievementWithGameID(itemID);
			if (achievement!=null) {
				orderedItems.Add(achievement);	
			}
		}
		
		return orderedItems;
	}
	
	/// <summary>
	/// The directory and the fixed file name are joined without adding a separator.
	/// </summary>
	public string filepath() {
		

		string itemFilepath="allItemsWithCountsUNITY";
		string dir=BBSystemHelper.documentsDirectory();
		string filepath=dir+itemFilepath;
		return filepath;
	}
	
	/// <summary>
	/// Loads the main book if needed. For each book achievement whose lowercased gameID +
	/// "_HASGAINED" key is held locally and whose gameID appears in the passed list, it calls
	/// BBSteamController.gainAchievement.
	/// </summary>
	public void updateSteamAchievements(List<string> currSteamAchievements) {
		if(BBGameController.instance.book == null)
			BBGameController.loadMainBook();
		
		BBArrayList achievements = BBGameController.instance.book.gameObjectsOfType("achievement");
		Debug.Log("ACHIEVE COUNT:"+achievements.Count);
		for(int i = 0; i < achievements.Count; i++) {
			Debug.Log("count:"+i);
			BBHashTable item = achievements[i] as BBHashTable;
			string gameID = item["gameID"] as string;
			string gainedGameID = gameID + "_HASGAINED";
			if(allItemsCollected.ContainsKey(gainedGameID.ToLower()) && currSteamAchievements.Contains(gameID)) {
				BBSteamController.gainAchievement(gameID);
			}
		}
	}
	
	/// <summary>
	/// Tests every item achievement against the current counts. gainAchievement returns early for
	/// ones already gained, but each one that still qualifies is submitted again.
	/// </summary>
	public void checkItemAchievements(BBCharacter character) {
		foreach(BBAchievement achievement in itemAchievements) {
			if (achievement.didGainAchievement(allItemsCollected)) {
				gainAchievement(achievement,true,character);
				submitToGameCenter(achievement);
			}
		}
	}
	
	/// <summary>
	/// Records an achievement without a popup, Steam call or save. It returns early if either the
	/// ID or the lowercased gain key is already present.
	/// </summary>
	public void gainAchievementSilently(string achievementID) {
		
		string gainKey=achievementID+"_HASGAINED";
		if (allItemsCollected.ContainsKey(achievementID)) { 
			return;	
		}
		if (allItemsCollected.ContainsKey(gainKey.ToLower())) { 
			return;	
		}
		incrementItem(gainKey.ToLower(),1);
		incrementItem(achievementID,1);
	}
	
	/// <summary>
	/// Does nothing if the gain key already has a positive count. Otherwise it bumps both the gain
	/// key and the gameID, so achievements can count toward other achievements. It then tells
	/// BBSteamController, shows a popup if asked, and saves.
	/// </summary>
	public void gainAchievement(BBAchievement achievementToGain,bool doShowPopup,BBCharacter character) {
		
		if(hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievementToGain))) { 
			return;	
		}
		string gainKey=BBAchievement.idKeyWithAchievement(achievementToGain);
		incrementItem(gainKey,1);
		incrementItem(achievementToGain.gameID,1);
		BBSteamController.gainAchievement(achievementToGain.gameID);
		if (doShowPopup) {
			BBAchievementPopup.popupWithAchievement(achievementToGain.gameID);
		}
		
		BBGameSaveNotification();
		
	}
	
	/// <summary>
	/// Gains the first image achievement whose imageRequired matches, with no popup. Item
	/// achievements are rechecked either way, since the new counts may complete one.
	/// </summary>
	public void gainAchievementWithImage(string imageName) {
		foreach(BBAchievement achievement in imageAchievements ) {
			if (achievement.imageRequired==imageName) {
				
				
				gainAchievement(achievement,false, null);
				submitToGameCenter(achievement);
				checkItemAchievements(null);
				return;
			}
			

		}
		checkItemAchievements(null);
	}
	
	/// <summary>
	/// Missing keys count as 0.
	/// </summary>
	public int itemCount(string gameID) {
		if (!allItemsCollected.ContainsKey(gameID)) {
			return 0;	
		}
		int count=((int)allItemsCollected[gameID]);
		return count;
	}
	
	/// <summary>
	/// Searches image achievements first. achievementWithGameID searches item achievements first,
	/// so an ID present in both lists resolves differently.
	/// </summary>
	public BBAchievement achievementWithID(string gameID) {
		foreach(BBAchievement achievement in imageAchievements) {
			if (achievement.gameID==gameID) {
				return achievement;
			}
		}
		foreach(BBAchievement achievement in itemAchievements) {
			if (achievement.gameID==gameID) {
				return achievement;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same flow as gainAchievementWithImage, but it matches on gameID.
	/// </summary>
	public void gainImageAchievementWithID(string imageID) {

		foreach(BBAchievement achievement in imageAchievements ) {

			if (achievement.gameID==imageID) {

				
				gainAchievement(achievement,false, null);
				submitToGameCenter(achievement);
				
				checkItemAchievements(null);
				return;
				
			}

				
		}
		
		checkItemAchievements(null);
	}
	
	/// <summary>
	/// Called by the notification server and directly after every gain.
	/// </summary>
	public void BBGameSaveNotification() {
		saveItems();
	}
	
	public bool hasGainedAchievement(BBAchievement achievement) {
		return hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievement));
	}
	
	/// <summary>
	/// testMode reports everything as gained. screenshotMode draws a new random value on each call
	/// and reports gained when it exceeds 0.4, roughly 60% of calls. Otherwise it needs a count
	/// above zero.
	/// </summary>
	public bool hasGainedAchievement(string gameID) {
		
		if (testMode) {
			return true; } 
		if (screenshotMode) {
			float randVal=UnityEngine.Random.value;
			if (randVal>0.4) {
				return true;	
			}
			return false;
			
		}
		
		if (!allItemsCollected.ContainsKey(gameID)) {
			return false;
		}
		int count=((int)allItemsCollected[gameID]);
		if (count>0) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only item achievements are searched. An unknown ID does nothing.
	/// </summary>
	public void gainAchievementWithID(string achievementID,bool doShowPopup) {
		
		foreach(BBAchievement achievement in itemAchievements) {
			
			if (achievement.gameID==achievementID) {
				gainAchievement(achievement,doShowPopup,null);
				submitToGameCenter(achievement);
				return;
			}
		}
		
	}
	
	public BBAchievement achievementWithGameID(string gameID) {
		foreach(BBAchievement achievement in itemAchievements) {
			if (achievement.gameID==gameID) {
				return achievement;
			}
		}
		
		foreach(BBAchievement achievement in imageAchievements) {
			if (achievement.gameID==gameID) {
				return achievement;
			}
		}
		return null;

		
	}
	
	/// <summary>
	/// Every occurrence of the prefix is removed, then the rest is parsed as an int. With prefix
	/// "HOH_", "HOH_07" becomes 7 and the item list is searched before the image list. Non-numeric
	/// input gives null.
	/// </summary>
	public BBAchievement achievementWithGameCenterID(string gameCenterID) {
		string newID=gameCenterID;
		if (gameCenterPrefix!=null && gameCenterPrefix.Length>0) {
			newID=gameCenterID.Replace(gameCenterPrefix,string.Empty);
		}
		int achievementID;
		bool success=int.TryParse(newID,out achievementID);
		if (!success) {
			Debug.Log("parse failed");
			return null;
		}
		foreach (BBAchievement achievement in itemAchievements) {
			
			if (achievement.achievementID==achievementID) {
				return achievement;
			}
		}
		
		foreach (BBAchievement achievement in imageAchievements) {
			
			if (achievement.achievementID==achievementID) {
				return achievement;
			}
		}
		return null;
	}
	
	
	public void startGamecenter() {
	}
	
	/// <summary>
	/// Takes a comma list. Entries starting with "ACH" have "ACH" removed and are resolved as
	/// Social IDs, then gained without a popup, which also saves. Other entries are counted once
	/// without a save. For example, "ACH12,potion" gains achievement 12 and adds 1 to "potion".
	/// </summary>
	public void setRescuedAchievements(string raw) {
		string[] items=raw.Split(","[0]);
		foreach (string item in items) {
			if (item.StartsWith("ACH")) {
				BBAchievement newAchievement=achievementWithGameCenterID(item.Replace("ACH",string.Empty));
				if (newAchievement!=null) {
					gainAchievement(newAchievement,false,null);
				}
			}
			else {
				incrementItem(item,1);
			}
		}
		
		PlayerPrefs.SetString("BBHasRescuedAchievements","YES");
	}
	
	/// <summary>
	/// Goes through the list methods, so with a configured order, item achievements left out of
	/// achievementOrder are not submitted here.
	/// </summary>
	public void submitAnyQueuedAchievements() {
		foreach(BBAchievement newAchievement in imageAchievementList()) {
			if (hasGainedAchievement(newAchievement)) {
				submitToGameCenter(newAchievement);
			}
		}
		
		foreach(BBAchievement newAchievement in itemAchievementList()) {
			if (hasGainedAchievement(newAchievement)) {
				submitToGameCenter(newAchievement);
			}
		}
	}
	
	/// <summary>
	/// Merges both book types. For each one BBSteamController reports as gained, the local gain key
	/// and gameID are bumped if not already gained. There is no popup, Steam call or save.
	/// </summary>
	public void downloadSteamAchievements() {
		if (theBook==null) {
			string bookName=BBConfigManager.instance.stringForKey("gamebookPrefix");
			theBook=BBGameController.bookWithName(bookName);
		}
		
		string imgAchName=string.Empty;
		BBArrayList achievements=theBook.gameObjectsOfType("achievement");
		BBArrayList imageAchievements=theBook.gameObjectsOfType("imageAchievement");
		achievements.AddRange(imageAchievements);
		foreach(BBHashTable ach in achievements) {
			string libAchGameID = ach["gameID"] as string;
			if(BBSteamController.hasGainedSteamAchievement(libAchGameID)) {
				BBAchievement lib_ach = achievementWithID(libAchGameID);
				if(lib_ach != null && !(hasGainedAchievement(BBAchievement.idKeyWithAchievement(lib_ach)))) {
				
					incrementItem(BBAchievement.idKeyWithAchievement(lib_ach),1);
					incrementItem(lib_ach.gameID,1);
				}
			}
		}
	}
	
	/// <summary>
	/// Every returned ID is recorded in gamecenterAchievements so it is never reported back.
	/// Unknown IDs are logged and skipped. Known ones count the Social ID itself and then go
	/// through gainAchievement, which calls BBSteamController and saves.
	/// </summary>
	public void downloadGamecenterAchievements() {
		if (!authenticatedLocalPlayer) { 
			return;	
		}
		UnityEngine.Social.LoadAchievements(achievements=>{
			if( achievements.Length > 0 )
			{
				UnityEngine.Debug.Log( "Loaded "+achievements.Length + " achievement instances" );
				foreach(IAchievement achievement in achievements)
				{
					BBAchievement ach=achievementWithGameCenterID(achievement.id);
					gamecenterAchievements[achievement.id]=achievement.id;
					if (ach==null) {
						Debug.Log("BAD GCID: "+achievement.id);	
						continue;
					}
					
					incrementItem(achievement.id,1);
					gainAchievement(ach,false,null);
				}
			}
			else
			{
				UnityEngine.Debug.Log( "No achievements returned");
			}
		});
	}
	
	/// <summary>
	/// Keeps a comma list in PlayerPrefs with no duplicates. "HOH_01" then "HOH_02" stores
	/// "HOH_01,HOH_02", and adding "HOH_01" again returns without writing.
	/// </summary>
	public void queueAchievementForLater(string gcID) {
		string currentlyServed=PlayerPrefs.GetString("BBQueuedAchievements",string.Empty);
		if (currentlyServed.Length==0) {
			currentlyServed=gcID;
		}
		else {
			string[] servedList=currentlyServed.Split(","[0]);
			foreach (string serve in servedList) {
				if (serve==gcID) {
					return;	
				}
			}
			currentlyServed=currentlyServed+","+gcID;
			Debug.Log("queueAchievementForLater "+ gcID);
		}
		
		PlayerPrefs.SetString("BBQueuedAchievements",currentlyServed);
	}
	
	
	/// <summary>
	/// IDs below 10 get a leading zero, so 7 becomes prefix + "07" and 12 becomes prefix + "12".
	/// This matches the integer parse in achievementWithGameCenterID.
	/// </summary>
	public void submitToGameCenter(BBAchievement newAchievement) {
		
		string achID=this.gameCenterPrefix+newAchievement.achievementID;
		if (newAchievement.achievementID<10) {
			achID=this.gameCenterPrefix+"0"+newAchievement.achievementID;
		}
		
		reportAchievementIdentifier(achID,100.0f);
	}
	
	/// <summary>
	/// Runs only on the iPhone player, for identifiers not yet recorded, once a player is
	/// authenticated. On success the identifier is both counted and added to the set, so it is
	/// reported only once.
	/// </summary>
	void reportAchievementIdentifier(string identifier, float percent) {
		if (Application.platform!=RuntimePlatform.IPhonePlayer) {
			return;	
		}
		if (gamecenterAchievements.Contains(identifier)) {
			return;	
		}
		if (!authenticatedLocalPlayer) {
			return;
		}
        IAchievement achievement = UnityEngine.Social.CreateAchievement();
        achievement.id = identifier;
        achievement.percentCompleted = 100.0;
        achievement.ReportProgress(result => {
            if(result) {
                Debug.Log("Successfully reported progress: " + identifier);
				
				incrementItem(identifier,1);
				gamecenterAchievements[identifier]=identifier;
			}
            else
            {
                Debug.Log("cannot report progress for " + identifier);
            } 
        });
	}
}
