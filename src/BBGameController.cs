/*
 * Holds the game state that lives across scene loads: the current book, character and section,
 * plus the save-games controller. Books are cached in books under a language-prefixed name, so
 * "fr" with prefix "story" is stored as "fr_story". Awake registers for "BBGameSaveNotification",
 * which quit and pause post and which autosaves unless the book is a non-game book or no character
 * exists. Moving to a section binds the book to the character and, unless told otherwise, applies
 * the section's effects or a death on -1.
 */
using UnityEngine;

public class BBGameController : MonoBehaviour
{
    private static BBGameController sharedInstance = null;
    
    /// <summary>
    /// Found once with FindObjectOfType and cached; it logs and returns null when none exists, and
    /// callers in this class use the result without a check.
    /// </summary>
    public static BBGameController instance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = FindObjectOfType(typeof(BBGameController)) as BBGameController;
                if (sharedInstance == null)
                {
                    Debug.Log("Could not locate a BBGameController object. You have to have exactly one BBGameController in the scene.");                
                }
            }
                        
            return sharedInstance;
        }
    }

	/// <summary>
	/// Overwritten by bookWithName and reloadMainBook with the last resolved cache key.
	/// </summary>
	public string bookName;
	/// <summary>
	/// Cache of loaded BBBook objects by prefixed name; clearCache empties it.
	/// </summary>
	public BBHashTable books = new BBHashTable();
		
    public bool nonGameBook;
    public BBBook book;
    public BBCharacter character;
    public BBSection section;
    public BBSaveGamesController saveGameController;


	public float lastMarkerTime;


    /// <summary>
    /// Order matters: the book must be set before resetCharacter, because resetCharacter reaches
    /// changeSection, which returns early when book is null. The creation item goes onto the fresh
    /// character, and the final changeSection(1) applies section 1 to it.
    /// </summary>
    public void restartBook()
	{
        loadMainBook();
        resetCharacter();
        character.pickupItemWithID("CharacterFullyCreated", 1);
        changeSection(1);
	}
    
    
    /// <summary>
    /// Measures real time since the previous mark; for example, gaps under 0.0001 s print as 0, and
    /// the marker is reset after logging so marks chain.
    /// </summary>
    public void profileMark(string name)
    {
        float duration = Time.realtimeSinceStartup - lastMarkerTime;
        if(duration < 0.0001)
        {
            duration = 0;
        }
        Debug.Log("mark:" + lastMarkerTime + "==>" + duration + " -> " + name );
        lastMarkerTime = Time.realtimeSinceStartup;
    
    }
    
    
    /// <summary>
    /// Quitting and pausing both post the save notification, which reaches BBGameSaveNotification
    /// through the observer registered in Awake.
    /// </summary>
    void OnApplicationQuit()
	{
        BBNotificationServer.instance.postNotification("BBGameSaveNotification");
    }
    
    
    /// <summary>
    /// The paused flag is ignored, so a save is requested on both pause and resume.
    /// </summary>
    void OnApplicationPause(bool paused)
	{
        BBNotificationServer.instance.postNotification("BBGameSaveNotification");
    }


    public static void clearCache()
    {
        BBGameController gameController = BBGameController.instance;
        gameController.books.Clear();
    }



    /// <summary>
    /// Goes through the cache, so the language prefix from bookWithName applies and an already
    /// cached book is reused.
    /// </summary>
    public static void loadMainBook()
    {
        Debug.Log("LOAD MAIN BOOK -------------------------------------------->");
        // Load english or NON engligh version of book
        BBBook loadedBook = bookWithName(BBConfigManager.instance.stringForKey("gamebookPrefix"));
        instance.book = loadedBook;
        instance.nonGameBook = false;
        
    }




    /// <summary>
    /// Unlike bookWithName, this always builds a new BBBook and replaces the cache entry; it does
    /// not assign instance.book.
    /// </summary>
    public static void reloadMainBook()
	{
        Debug.Log("RELOAD MAIN BOOK -------------------------------------------->");
		
		// Load english or NON engligh version of book
        BBGameController gameController = BBGameController.instance;
    	// With no stored preference it defaults to "en", which uses the bare prefix; for example,
    	// "de" gives "de_" + prefix.
    	string lang = PlayerPrefs.GetString("au.com.privivel.language", "en");
        
    	if( lang != "en"){
            gameController.bookName = lang + "_" + BBConfigManager.instance.stringForKey("gamebookPrefix");
    	}else{
            gameController.bookName = BBConfigManager.instance.stringForKey("gamebookPrefix");
        }
       
        BBBook loadedBook = new BBBook(gameController.bookName);
        Debug.Log( "cacheing book as " + gameController.bookName );
        gameController.books[ gameController.bookName ] = loadedBook;
	}
    

    /// <summary>
    /// Side effect: instance.bookName becomes the resolved key, for example "de" with "story" gives
    /// "de_story", which then serves as the cache key.
    /// </summary>
    public static BBBook bookWithName(string bookName)
	{
		BBGameController gameController = BBGameController.instance;
        string lang = PlayerPrefs.GetString("au.com.privivel.language", "en");

		if( lang != "en" ){
			BBGameController.instance.bookName = lang + "_" + bookName;
		}else{
			BBGameController.instance.bookName = bookName;
		}

        if (!gameController.books.ContainsKey(gameController.bookName))
        {
            Debug.Log("CANNOT FIND BOOK IN CACHE. LOADING NEW ONE. " + BBGameController.instance.bookName);
            BBBook book = new BBBook(BBGameController.instance.bookName);
            gameController.books[BBGameController.instance.bookName] = book;
        }
        else
        {
            Debug.Log("BOOK IS CACHED, RETURNING CACHED VERSION.");
        }
        
        return gameController.books[ BBGameController.instance.bookName] as BBBook;
    }
    
    


    void Start()
	{
		
		checkForOldCharacters();
	}

    
    void Awake()
	{
        // Kept across scene loads so the book cache, character and save list persist.
        DontDestroyOnLoad(gameObject);
        
		// The save controller's constructor reads the save-name list from disk.
		saveGameController = new BBSaveGamesController();
        
        // The notification name is the same as the public method name below.
        BBNotificationServer.instance.addObserver(gameObject, "BBGameSaveNotification");
	}
    

        

    public void BBGameSaveNotification()
    {
        // Books without game state, and a session with no character yet, skip autosaves.
        if (nonGameBook || character == null)
        {
            return;
        }
        autoSave();
    }
    

    public void checkForOldCharacters()
	{
        /// No longer supported for backwards compatibility
	}

	/// <summary>
	/// The raw text decodes to a table of save name to character table. Each entry becomes a
	/// character bound to the main book; the "BBAutosaveBookmarkNameKey" entry goes to the autosave
	/// slot and every other key is saved under its own name. Null or empty input does nothing.
	/// </summary>
	public void createNewCharacterSaveFromRaw(string raw )
	{
         	if(raw == null || raw.Length == 0) {
        		return;
        	}

			BBBook book = bookWithName(BBConfigManager.instance.stringForKey("gamebookPrefix"));
		
        	BBHashTable rawTables = (BBHashTable)BBJSONParser.JsonDecode(raw);
        	
        	foreach( string key in rawTables.Keys ) {
        	
        		BBHashTable oldTable = rawTables[ key ] as BBHashTable;
        		
        		BBCharacter newCharacter = new BBCharacter();
        		
        		newCharacter.book = book;
        		newCharacter.loadFromOldEngineFile( oldTable );
        		
        		if( key == "BBAutosaveBookmarkNameKey" ) {
        			saveGameController.autosaveCharacter( newCharacter );
        		}else{
        			saveGameController.saveCharacterWithName( newCharacter, key );
        		}
        	}
	}





    /// <summary>
    /// When no autosave can be read, the save controller clears its saves list and returns a fresh
    /// character.
    /// </summary>
    public void loadCharacter()
	{
        Debug.Log("save game controller: " + saveGameController);
        character = saveGameController.loadAutosavedCharacter();
	}
    

    public bool hasPlacedBookmarks()
	{
        if (saveGameController.saveGameNames().Count > 0)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// The last name is the most recent save, because saving moves a name to the end of the list.
    /// With no bookmarks the index is -1, so check hasPlacedBookmarks first.
    /// </summary>
    public void loadLastBookmark()
	{
        BBArrayList saveGameNames = saveGameController.saveGameNames();
		loadSavedGame(saveGameNames[saveGameNames.Count - 1] as string );
	}


    public void loadSavedGame(string theName)
	{
        BBCharacter loadedCharacter = saveGameController.loadSavedCharacter( theName );
        character = loadedCharacter;
		loadCurrentCharacterSection();
	}



    /// <summary>
    /// A missing character is loaded from the autosave, which may produce a fresh one.
    /// </summary>
    public void loadCurrentCharacterSection()
	{
        if (character == null)
		{
			loadCharacter();
		}
		
        if (nonGameBook)
		{
            // 1 is a static for nonGameBook
            changeSection(1);
        }
        else
		{
            // Game books resume at the section stored on the character.
            changeSection(character.currentSectionID);
        }
	}



    /// <summary>
    /// For example, at step 5 this loads "BBAutosaveBookmarkStep_4", purges temporary items and
    /// autosaves without a step snapshot, so step 4's snapshot is not rewritten. At step 1 or below
    /// nothing happens.
    /// </summary>
    public void goBackOneStep()
	{
        int stepNumber = character.stepNumber();
        if (stepNumber > 1)
		{
            loadSavedGame(BBSaveGamesController.saveNameForBackStep(stepNumber - 1));
            character.purgeTemporaryItems(0);
            saveGameController.autosaveCharacter(character, false);
        }
	}
    

    /// <summary>
    /// saveStep = true writes the autosave plus a snapshot for the character's current step.
    /// </summary>
    public void autoSave()
	{
        saveGameController.autosaveCharacter(character, true);
        BBAchievementController.instance.saveItems();
	}



    /// <summary>
    /// clearSaves empties the in-memory save list and zeroes the bookmark count before the fresh
    /// character is placed at its section.
    /// </summary>
    public void resetCharacter()
	{
        character = new BBCharacter();
        saveGameController.clearSaves();
        loadCurrentCharacterSection();
    }
    

    public bool deadPlayer()
	{
        return character.isDead();
    }
    


    public void changeSection(int newSectionNumber)
	{
        changeSection(newSectionNumber, true);
    }
    

    /// <summary>
    /// The book is assigned to the character before the null check, so the character also gets a
    /// null book when none is loaded.
    /// </summary>
    public void changeSection(int newSectionNumber, bool doModifyCharacter)
	{
        character.book = book;

		if( book == null ) return;

        //This one controls death i.e. manual die
        if (newSectionNumber == -1)
		{
            if (doModifyCharacter && !nonGameBook)
			{
                character.die();
                autoSave();
            }
            return;
		}

        // With doModifyCharacter false, or in a non-game book, the section only changes and the
        // character is left untouched.
        section = book.sectionWithID(newSectionNumber);
        
        if (doModifyCharacter && !nonGameBook)
		{
            character.modifyWithSection(section);
		}
    }
    
}
