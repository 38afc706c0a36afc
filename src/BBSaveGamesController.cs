/// <summary>
/// Tracks save names in saveGames, which the constructor loads from the JSON array file
/// "savegameNamesUNITY" in the documents directory. Each save writes the character through
/// BBSavedGame, moves its name to the end of the list and rewrites that file, keeping names ordered
/// from oldest to newest save. Autosaves use one fixed name plus optional per-step names, which
/// saveGameNames hides. The unused-bookmark count lives in PlayerPrefs under
/// "BBUnusedBookmarkCount".
/// </summary>
public class BBSaveGamesController
{
    public BBArrayList saveGames = new BBArrayList();
    public BBArrayList unusedBookmarks = new BBArrayList();

	
	public BBSaveGamesController()
	{
		loadSavesFromDisk();
	}

    /// <summary>
    /// Only the in-memory list is cleared; the names file is rewritten on the next save, and the
    /// save files themselves are not touched here.
    /// </summary>
    public void clearSaves()
	{
        saveGames.Clear();
        UnityEngine.PlayerPrefs.SetInt("BBUnusedBookmarkCount", 0);
    }
    
    
    public void loadSavesFromDisk()
	{
        string saveGameNamesFilepath = BBSystemHelper.documentsDirectory() + "savegameNamesUNITY";
        string saveGameNamesJSONString = BBSystemHelper.stringWithContentsOfFile(saveGameNamesFilepath);
        if (saveGameNamesJSONString == null)
		{
            return;
        }
        // A missing or empty names file leaves the list empty.
        if (saveGameNamesJSONString.Length < 1)
		{
            return;
        }
        // Decoded names are appended without removing duplicates.
        BBArrayList savedNames = (BBArrayList)BBJSONParser.JsonDecode(saveGameNamesJSONString);
        foreach (string theName in savedNames)
		{
            saveGames.Add(theName);
        }
    }
    
    
    public void writeSaveGameNamesToDisk()
	{
        string saveGameNamesFilepath = BBSystemHelper.documentsDirectory() + "savegameNamesUNITY";
        BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(saveGames), saveGameNamesFilepath);
    }
    
    
    /// <summary>
    /// For example, with a stored count of 2 and unused items of quantity 1 and 3, the new count is
    /// 6.
    /// </summary>
    public void writeBookmarksToDisk()
	{
        int unusedBookmarkCount = availableBookmarkCount();
        foreach (BBInventoryItem invItem in unusedBookmarks)
		{
            unusedBookmarkCount += invItem.quantity;
        }
        UnityEngine.PlayerPrefs.SetInt("BBUnusedBookmarkCount", unusedBookmarkCount);
    }
    


    public void autosaveCharacter(BBCharacter theCharacter)
	{
        autosaveCharacter(theCharacter, false);
    }



    /// <summary>
    /// The step snapshot name comes from the character's current step, for example step 7 gives
    /// "BBAutosaveBookmarkStep_7".
    /// </summary>
    public void autosaveCharacter(BBCharacter theCharacter, bool saveStep)
	{
        saveCharacterWithName(theCharacter, "BBAutosaveBookmarkNameKeyUNITY");

        if (saveStep)
		{
            saveCharacterWithName(theCharacter, saveNameForBackStep(theCharacter.stepNumber()));
        }
    }
    
    
    public static string saveNameForBackStep(int step)
	{
        return "BBAutosaveBookmarkStep_" + step;
    }

    
    /// <summary>
    /// Converts bookmark items held by the character into the stored count. With
    /// allowUnlimitedBookmarks set, the base is 10 rather than the stored value.
    /// </summary>
    public void saveBookmarks(BBCharacter theCharacter)
	{
        BBArrayList bookmarks = theCharacter.bookmarks();
        int unusedBookmarkCount = availableBookmarkCount();
        foreach (BBInventoryItem invItem in bookmarks)
		{
            unusedBookmarkCount += invItem.quantity;
        }
        UnityEngine.PlayerPrefs.SetInt("BBUnusedBookmarkCount", unusedBookmarkCount);
    }
    
    
    public void saveCharacterWithName(BBCharacter theCharacter, string saveName)
	{

        // Bookmarks are counted before they are cleared, so each is counted once and the character
        // written to disk holds none.
        saveBookmarks(theCharacter);
        theCharacter.clearBookmarks();


        BBSavedGame.saveGame(theCharacter, saveName);
        
        // Removing and then adding moves an existing name to the end instead of duplicating it.
        saveGames.Remove(saveName);
        saveGames.Add(saveName);
        writeSaveGameNamesToDisk();
    }
    
    
    public BBCharacter loadAutosavedCharacter()
	{
		BBCharacter autosavedCharacter = loadSavedCharacter("BBAutosaveBookmarkNameKeyUNITY");
        if (autosavedCharacter != null)
		{
            return autosavedCharacter;
        }
        
        return brandNewCharacter();

	}


	public BBCharacter brandNewCharacter()
	{
        clearSaves();
        return new BBCharacter();	
	}



    /// <summary>
    /// A missing or empty save file, even for a named bookmark, clears the save list and returns a
    /// fresh character.
    /// </summary>
    public BBCharacter loadSavedCharacter(string saveName)
	{
        BBSavedGame savedGame = new BBSavedGame(saveName);
        BBCharacter savedCharacter = savedGame.savedCharacter();
        if (savedCharacter == null)
		{
            return brandNewCharacter();
        }
        return savedCharacter;
	}


    public BBArrayList saveGameNames()
	{
        BBArrayList theNames = new BBArrayList();
        foreach (string theKey in saveGames)
		{
            // The autosave slot and the step snapshots are internal and are not offered as
            // bookmarks.
            if (theKey == "BBAutosaveBookmarkNameKeyUNITY")
			{
                continue;
            }
            if (theKey.StartsWith("BBAutosaveBookmarkStep_"))
			{
                continue;
            }
            theNames.Add(theKey);
        }

        return theNames;
    }
    
    
    /// <summary>
    /// Unlimited mode reports a fixed 10; with no current character the count is 0.
    /// </summary>
    public int availableBookmarkCount()
	{
        if (BBConfigManager.instance.boolForKey("allowUnlimitedBookmarks") )
		{
            return 10;
        }
        
        if (BBGameController.instance.character == null)
		{
            return 0;
        }
        return UnityEngine.PlayerPrefs.GetInt("BBUnusedBookmarkCount", 0);
    }
    
    
    public void useNextBookmarkForCharacter(BBCharacter theCharacter, int displayID)
	{
        // The guard checks the game controller's current character, not theCharacter.
        if (!BBGameController.instance.character.hasBookmarks())
		{
            return;
        }
        
        int unusedBookmarkCount = UnityEngine.PlayerPrefs.GetInt("BBUnusedBookmarkCount", 0);
        // The decrement is floored at 0 and stored before the save is written.
        unusedBookmarkCount--;
        if (unusedBookmarkCount < 0)
		{
            unusedBookmarkCount = 0;
        }
        
        UnityEngine.PlayerPrefs.SetInt("BBUnusedBookmarkCount", unusedBookmarkCount);
        string bookmarkName = bookmarkNameForCharacter(theCharacter, displayID);
        
        saveCharacterWithName(theCharacter, bookmarkName);
    }
    

    /// <summary>
    /// For example, template "Bookmark &lt;insert&gt;" with section 12 gives "Bookmark #12", then
    /// "Bookmark #12 (2)", "(3)" and so on while names are taken. After counter passes 1000 it
    /// returns the plain template, which then overwrites that save.
    /// </summary>
    private string bookmarkNameForCharacter(BBCharacter theCharacter, int sectionID)
	{
        string template = BBConfigManager.instance.stringForKey("bookmark name");
        template = template.Replace("<insert>", "#" + sectionID);
        string bookmarkName = template;
        int counter = 2;
        while (saveGames.Contains(bookmarkName))
		{
            bookmarkName = template + " (" + counter + ")";
            counter++;
            if (counter > 1000) {
                return template;
            }
        }
        return bookmarkName;

	}

}
