/*
 * Loads one book's JSON from an external file in the documents directory, or from the bundled
 * Resources text asset when no such file exists. It decodes the JSON into masterTable and indexes
 * its meta items by gameID. The constructor must run parseMeta before updateConfig, because
 * updateConfig reads the itemHash and engineConfigTable that parseMeta fills and pushes their
 * config entries into BBConfigManager. Sections are built on demand from masterTable's "section_N"
 * lists and then cached. saveBookToPersistentStorage writes masterTable to the same external path
 * that bookFileRawContents checks first, so later loads read the saved copy.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BBBook
{
	public BBArrayList allItems = new BBArrayList();

	public string bookName;
	/// <summary>
	/// Section IDs are string keys here; preloadAllSections and maxSectionID parse them with
	/// int.Parse, so a non-numeric key throws FormatException there. The same map is handed to
	/// every BBSection.
	/// </summary>
	public BBHashTable sectionMap;
	/// <summary>
	/// Image size strings keyed by image name; this stays null when the imageSizeConfig asset is
	/// missing.
	/// </summary>
	public BBHashTable imageMeta;
	public BBHashTable masterTable;

    /// <summary>
    /// Keys are "section" plus the ID, e.g. "section4", while masterTable uses "section_4".
    /// </summary>
    BBHashTable sectionCache = new BBHashTable();
    /// <summary>
    /// Each meta item is stored under its gameID and under its lowercased gameID, so one item can
    /// appear as two values.
    /// </summary>
    private BBHashTable itemHash = new BBHashTable();
    /// <summary>
    /// Null when the book has no engineConfig object; the image directory methods then use their
    /// defaults.
    /// </summary>
    private BBHashTable engineConfigTable;

	public BBBook(string theBookName)
	{
		bookName = theBookName;

		parseMeta();

		updateConfig();
	}

    public void updateConfig()
    {
        BBConfigManager.instance.resetBookConfig();

        if (engineConfigTable != null)
        {
            BBConfigManager.instance.addGameConfigEntries(engineConfigTable);
        }

        // Entries are added after the engine config: gameLevelConfig items first, then
        // bookLevelConfig items, each through its "value" table.
        BBArrayList levelConfigs = gameObjectsOfType("gameLevelConfig");
        foreach (BBHashTable config in levelConfigs)
        {
            BBHashTable configItems = config["value"] as BBHashTable;
            BBConfigManager.instance.addBookConfigEntries(configItems);
        }

        BBArrayList bookConfigs = gameObjectsOfType("bookLevelConfig");
        foreach (BBHashTable config in bookConfigs)
        {
            BBHashTable configItems = config["value"] as BBHashTable;
            BBConfigManager.instance.addBookConfigEntries(configItems);
        }
    }

    public BBArrayList gameObjectsOfType(string type)
    {
        BBArrayList list = new BBArrayList();
        BBHashTable hash = new BBHashTable();
        // Values repeat because itemHash holds items twice; re-keying by lowercased gameID
        // collapses them, e.g. an item "Door" seen under both "Door" and "door" ends up once under
        // "door".
        foreach (BBHashTable obj in itemHash.Values)
        {
            string objType = obj["type"] as string;
            if (objType == type)
            {
                string id = obj["gameID"] as string;
                hash[id.ToLower()] = obj;
            }
        }
        list.AddRange(hash.Values);
        return list;
    }


    public BBArrayList allGameIDs()
    {
        BBArrayList keys = new BBArrayList();
        foreach (BBHashTable theItem in itemHash.Values)
        {
            keys.Add(theItem["gameID"]);
        }
        keys.Sort();
        return keys;
    }


	/// <summary>
	/// Builds every section listed in sectionMap up front, so later sectionWithID calls hit the
	/// cache.
	/// </summary>
	public void preloadAllSections()
    {
		foreach (string key in sectionMap.Keys)
        {
			cacheSectionWithID(int.Parse(key));
		}
	}

	public void saveBookToPersistentStorage()
	{
		string path = BBSystemHelper.documentsDirectory();

		// Same path that bookFileRawContents checks first, so the saved file takes precedence over
		// the bundled asset; including externalFileCode gives each code value its own file.
		string resourcePath = path + "/" + bookName + BBConfigManager.instance.externalFileCode + "_external.txt";

		Debug.Log("saving book to persistent storage: " + resourcePath );

		BBSystemHelper.saveStringToFile( BBJSONParser.JsonEncode(masterTable) , resourcePath );
	}

    public string bookFileRawContents()
    {
        string documentsDir = BBSystemHelper.documentsDirectory();

        string externalResourcePath = documentsDir + "/" + bookName + BBConfigManager.instance.externalFileCode + "_external.txt";

        if (File.Exists(externalResourcePath))
        {
            Debug.Log("loading book from: " + externalResourcePath);



            return BBSystemHelper.stringWithContentsOfFile( externalResourcePath );
        }
        else
        {
            Debug.Log("loading book from: " + "GAML/" + bookName);
            // Resources.Load takes the path without an extension, and the "as" cast yields null if
            // the asset is absent or is not a TextAsset.
            TextAsset textAsset = Resources.Load("GAML/" + bookName) as TextAsset;
            if (textAsset == null)
            {
                return null;
            }
            else
            {
                string bookRawText = textAsset.text;
                return bookRawText;
            }
        }
    }

    public void parseMeta()
    {
        string rawMetaBookText = bookFileRawContents();

        if (rawMetaBookText == null)
        {
            Debug.Log("CANNOT FIND META BOOK FILE, (I have looked everywhere for it!)");
            return;
        }

        // The top-level JSON must decode to a BBHashTable, otherwise this cast throws.
        masterTable = (BBHashTable)BBJSONParser.JsonDecode(rawMetaBookText);
        sectionMap = masterTable["map"] as BBHashTable;

        BBArrayList metaTable = masterTable["meta"] as BBArrayList;

        // Items without a gameID stay in masterTable but are not indexed.
        foreach (BBHashTable item in metaTable)
        {
            if (item["gameID"] != null)
            {
                string id = item["gameID"] as string;
                itemHash[id] = item;
                itemHash[id.ToLower()] = item;
            }
        }

        engineConfigTable = masterTable["engineConfig"] as BBHashTable;

        // The size config lives in the low-res images directory. The "Images/" fallback applies
        // only when the engine config value for that directory is not a string. Example: book
        // "tale" without engineConfig loads "GAML/taleImagesLOW/imageSizeConfig".
        string imgDir = imagesDirectoryLowrez();
        if (imgDir == null)
        {
            imgDir = "GAML/" + bookName + "Images/";
        }
        imgDir += "imageSizeConfig";
        TextAsset imageMetaAsset = Resources.Load(imgDir) as TextAsset;
        if (imageMetaAsset == null)
        {
            return;
        }

        imageMeta = (BBHashTable)BBJSONParser.JsonDecode(imageMetaAsset.text);
    }

    /// <summary>
    /// Falls back to the configured native inline image size when no size config was loaded or it
    /// has no entry for key.
    /// </summary>
    public Vector2 imageSizeForKey(string key)
    {
        if (imageMeta != null && imageMeta.Contains(key))
        {
            string configString = imageMeta[key] as string;
            return BBConfigManager.vector2FromString(configString);
        }
        else
        {
            return BBConfigManager.instance.inlineImageNativeSize;
        }
    }

    /// <summary>
    /// An engine config override is returned verbatim, so it needs its own trailing slash when
    /// callers append a file name, as parseMeta does.
    /// </summary>
    public string imagesDirectoryHighrez()
    {
        if (engineConfigTable == null)
        {
            return "GAML/" + bookName + "ImagesHIGH/";
        }
        if (engineConfigTable.ContainsKey("book images directory highrez"))
        {
            return engineConfigTable["book images directory highrez"] as string;
        }
        return "GAML/" + bookName + "ImagesHIGH/";
    }

    /// <summary>
    /// Follows the same override-or-default rule as imagesDirectoryHighrez, using the "book images
    /// directory" key.
    /// </summary>
    public string imagesDirectory()
    {
        if (engineConfigTable == null)
        {
            return "GAML/" + bookName + "Images/";
        }
        if (engineConfigTable.ContainsKey("book images directory"))
        {
            return engineConfigTable["book images directory"] as string;
        }
        return "GAML/" + bookName + "Images/";
    }

    /// <summary>
    /// Follows the same rule with the "lowrez" key; parseMeta reads the image size config from this
    /// directory.
    /// </summary>
    public string imagesDirectoryLowrez()
    {
        if (engineConfigTable == null)
        {
            return "GAML/" + bookName + "ImagesLOW/";
        }
        if (engineConfigTable.ContainsKey("book images directory lowrez"))
        {
            return engineConfigTable["book images directory lowrez"] as string;
        }
        return "GAML/" + bookName + "ImagesLOW/";
    }

    public string resourceDirectory()
    {
        return "GAML/" + bookName + "/";
    }

    /// <summary>
    /// Matches either the exact gameID or its all-lowercase form, the two keys parseMeta stores.
    /// </summary>
    public BBHashTable gameObjectWithID(string theID)
    {
        if(theID == null)
        {
            return null;
        }
        BBHashTable theItem = itemHash[theID] as BBHashTable;
        return theItem;
    }

    /// <summary>
    /// On a cache miss the section is built and stored, then read back from the cache.
    /// </summary>
    public BBSection sectionWithID(int sectionID)
    {
        BBSection theSection = sectionCache["section" + sectionID] as BBSection;

        if (theSection == null)
        {
            cacheSectionWithID(sectionID);
        }

        return sectionCache["section" + sectionID] as BBSection;
    }

    public void cacheSectionWithID(int sectionID)
    {
        BBSection theSection = loadSectionFromDiskWithID(sectionID);
        sectionCache["section" + sectionID] = theSection;
    }

    /// <summary>
    /// Builds the section from the in-memory masterTable; if the "section_N" entry is not a list,
    /// BBSection receives null.
    /// </summary>
    public BBSection loadSectionFromDiskWithID(int sectionID)
    {
        string sectionKey = "section_" + sectionID;

        Debug.Log(sectionKey + " / " + masterTable);

        BBArrayList section = masterTable[sectionKey] as BBArrayList;	

        BBSection theSection = new BBSection(sectionID, section, sectionMap);
        return theSection;
    }

    /// <summary>
    /// Returns the raw token list without building or caching a BBSection.
    /// </summary>
    public BBArrayList sectionTokensWithID(int sectionID)
    {
        string sectionKey = "section_" + sectionID;

        BBArrayList tokens = masterTable[sectionKey] as BBArrayList;	

        return tokens;
    }

    public int maxSectionID()
    {
        // Because max starts at 0, an empty map or one with only negative IDs yields 0; keys "3",
        // "12", "7" give 12.
        int max = 0;
        foreach(string key in sectionMap.Keys)
        {
            int sectionID = int.Parse(key);
            if(sectionID > max)
            {
                max = sectionID;
            }
        }
        return max;
    }
}
