/// <summary>
/// Wraps one save slot stored at the documents directory plus "savegamesUNITY_" plus the save name.
/// Writing encodes the character's archive representation as JSON and then drops the in-memory
/// reference. Reading decodes the file and caches the character, returning null when the file is
/// missing or empty.
/// </summary>
public class BBSavedGame
{    
    public string saveName;
    private BBCharacter character; // these are potentaill null un returns values after begin cached to the hard drive
	
    public BBSavedGame(string saveGameName)
	{
        saveName = saveGameName;
        character = null;
    }
    
    
    public BBSavedGame(BBCharacter aCharacter, string saveGameName)
	{
        saveName = saveGameName;
        character = aCharacter;
     	cacheCharacterToDisk();
    }
    
    
    public static void saveGame(BBCharacter aCharacter, string saveGameName)
	{
        BBSavedGame savedGame = new BBSavedGame(saveGameName);
        savedGame.character = aCharacter;
        savedGame.cacheCharacterToDisk();
    }
    

    public void cacheCharacterToDisk()
	{
        if (character == null)
		{
            return;
        }
        
        BBHashTable characterRepresentation = character.archiveRepresentation();
        BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(characterRepresentation), filepath());
        // After a write, savedCharacter on this object rereads the file instead of returning the
        // held object.
        character = null;	// to return results as well as ensure that the latest value will always be cached
    }
    

    public string filepath()
	{
        string slashedKey = "savegamesUNITY_" + saveName;
        string documentDirectory = BBSystemHelper.documentsDirectory();
        return documentDirectory + slashedKey;
    }
    

    public BBCharacter savedCharacter()
	{
        // Once read, the same decoded character is returned on later calls.
        if (character != null)
		{
            return character;
        }
        
        string characterString = BBSystemHelper.stringWithContentsOfFile(filepath());
        if (characterString == null) {
            return null;
        }
        if (characterString.Length == 0)
		{
            return null;
        }

        BBHashTable newCharacterTables = (BBHashTable)BBJSONParser.JsonDecode(characterString);
        character = new BBCharacter(newCharacterTables);
        
        return character;
    }
}
