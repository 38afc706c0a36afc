/*
 * Holds the game's key/value settings in three tables and answers typed lookups against them. The
 * root JSON from Resources Config/UnityConfig is loaded once, when instance first finds the
 * scene's manager, and each file it lists is merged on top. Book and runtime code then layer
 * entries into bookConfig and tempConfig; the add methods post BBConfigDidUpdate when a
 * notification server exists, while the load methods do not. Every getter records its key in
 * usedConfigs, then reads tempConfig if it holds the key and configuration otherwise, so
 * bookConfig is never read directly and reaches lookups only through its copies in tempConfig.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

[AddComponentMenu("BookBase/Config Manager")]
public class BBConfigManager : MonoBehaviour {
	/// <summary>
	/// Consulted by platformConfigKey only after the iOS and desktop checks fail, so it has no
	/// effect on those platforms.
	/// </summary>
	public BBMarketplace market;
	
	public bool canUseBackButton = false;		//XXX - on android. Enabled for gamebooks that need it. Default false
	public bool allowCloudDownload = false;		//XXX - also on android
	
	/// <summary>
	/// Base settings: replaced wholesale by loadRootConfig, then merged into by the load methods
	/// and addGameConfigEntries, where a later write of the same key wins.
	/// </summary>
	public BBHashTable configuration = new BBHashTable();
	/// <summary>
	/// Overrides configuration for any key it contains; cleared by resetTempConfig.
	/// </summary>
	public BBHashTable tempConfig = new BBHashTable();
	/// <summary>
	/// Entries from the book config file, also written into tempConfig by the addBook methods;
	/// resetTempConfig copies them back so book values survive a temp reset.
	/// </summary>
	public BBHashTable bookConfig = new BBHashTable();
	
	/// <summary>
	/// Maps each key ever requested through a getter to itself, whether or not it was found;
	/// writeUsedConfigsToDisk saves it as JSON.
	/// </summary>
	public BBHashTable usedConfigs = new BBHashTable();
	public string externalFileCode = "00";
	
	public bool cheatsOn = false;			//XXX - on when we build the cheat ipad book
	
	private static BBConfigManager sharedInstance = null;
	/// <summary>
	/// Makes loadRootConfig run once, since it replaces configuration and would discard entries
	/// merged after the first load.
	/// </summary>
	private bool didLoadRoot = false;
	
	public Vector2 inlineImageNativeSize; 
	
	/// <summary>
	/// Finds the manager lazily on first access, loads its root config and keeps its GameObject
	/// across scene loads. When no manager exists it logs and returns null without caching, so the
	/// next access searches again.
	/// </summary>
	public static BBConfigManager instance 
	{
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBConfigManager)) as BBConfigManager;
				
				if (sharedInstance == null) {
					Debug.Log("Could not locate a BBConfigManager object. You have to have exactly one BBConfigManager in the scene.");
					return null;
				}
				
				// The root config loads before the instance is returned, so the very first caller
				// already sees the file settings.
				sharedInstance.loadRootConfig();
				
				DontDestroyOnLoad(sharedInstance.gameObject);
			}
			return sharedInstance;
		}		
	}
	
	/// <summary>
	/// Picks the URL in priority order: crossPromoReviewURL if set, else reviewLink_ plus the
	/// platform key, else plain reviewLink_. On an Amazon build with no cross-promo entry it reads
	/// reviewLink_amazon; if all three are missing nothing opens.
	/// </summary>
	public static void openReviewLink() {
		string platformKey = platformConfigKey();
		string reviewURL = instance.stringForKey("reviewLink_" + platformKey);
		if(instance.stringForKey("crossPromoReviewURL") != null) {
			reviewURL = instance.stringForKey("crossPromoReviewURL");
		}

		//needed to support old calls.
		if(reviewURL == null) {
			reviewURL = instance.stringForKey("reviewLink_");
		}
		
		//if a review link exists, open that
		if(reviewURL != null) {
			Application.OpenURL(reviewURL); 
		}
	}
	
	/// <summary>
	/// Same priority scheme as openReviewLink, using crossPromoURL and the moreGamebooksLink_ keys.
	/// </summary>
	public static void openMoreBooksLink() {
		string platformKey = platformConfigKey();

		string moreGamebooksLink = instance.stringForKey("moreGamebooksLink_" + platformKey);
		if(instance.stringForKey("crossPromoURL") != null) {
			moreGamebooksLink = instance.stringForKey("crossPromoURL");
		}
		
		//needed to support old calls.
		if(moreGamebooksLink == null) {
			moreGamebooksLink = instance.stringForKey("moreGamebooksLink_");
		}
		
		//if platform specific moreGamebooksLink exists, open that
		if(moreGamebooksLink != null) {
			Application.OpenURL(moreGamebooksLink);
		}
	}
	
	// desktop platforms
	public static bool isDesktop() {
		// The macOS editor counts as desktop here; other editors fall through to the market checks
		// in platformConfigKey.
		if(Application.platform == RuntimePlatform.WindowsPlayer) return true;
		if(Application.platform == RuntimePlatform.OSXPlayer) return true;
		if(Application.platform == RuntimePlatform.LinuxPlayer) return true;
		if(Application.platform == RuntimePlatform.MetroPlayerARM) return true;
		if(Application.platform == RuntimePlatform.OSXEditor) return true;
		if(Application.platform == RuntimePlatform.MetroPlayerX64) return true;
		if(Application.platform == RuntimePlatform.MetroPlayerX86) return true;
		return false;
	}

	/// <summary>
	/// Device checks come before market, so a desktop build whose market is STEAM still gets
	/// desktop, not steam. Elsewhere the market decides, for example AMAZON gives amazon and
	/// GOOGLEPLAY gives android, and an unmatched market falls back to ios.
	/// </summary>
	public static string platformConfigKey() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) { 
			return "ios";
		}
		if(isDesktop()) { 
			return "desktop";
		}
		if(instance.market == BBMarketplace.AMAZON) { 
			return "amazon";
		}
		if(instance.market == BBMarketplace.NOOK) { 
			return "nook";
		}
		if(instance.market == BBMarketplace.SAMSUNGINDIE) { 
			return "samsungindie";
		}
		if(instance.market == BBMarketplace.GOOGLEPLAY) { 
			return "android";
		}
		if(instance.market == BBMarketplace.HUMBLE) { 
			return "humble";
		}
		if(instance.market == BBMarketplace.STEAM) { 
			return "steam";
		}
		return "ios";
	}
	
	/// <summary>
	/// Seeds PlayerPrefs defaults only for missing keys, so choices the player already saved are
	/// kept.
	/// </summary>
	public void Start() {
		
		if(!PlayerPrefs.HasKey("BBSkipIntro")) {
			PlayerPrefs.SetInt("BBSkipIntro", 0);
		}
		
		if(!PlayerPrefs.HasKey("BBRandomizeSectionNumbersKey")) {
			PlayerPrefs.SetInt("BBRandomizeSectionNumbersKey", 1);		//XXX - on by default
		}
		
		if(!PlayerPrefs.HasKey("BBSoundEffectsOn")) {
			PlayerPrefs.SetInt("BBSoundEffectsOn", 1);
		}
		
		if(!PlayerPrefs.HasKey("BBMusicOn")) {
			PlayerPrefs.SetInt("BBMusicOn", 1);
		}
		
		if(!PlayerPrefs.HasKey("BBQuickdiceOn")) {
			PlayerPrefs.SetInt("BBQuickdiceOn", 0);
		}
		
		if(!PlayerPrefs.HasKey("BBCheatModeOn")) {
			PlayerPrefs.SetInt("BBCheatModeOn", 0);
		}

		if(!PlayerPrefs.HasKey("BBShowBackButtons")) {
			PlayerPrefs.SetInt("BBShowBackButtons", 1);
		}

		// BBRandomizeSectionNumbersKey is rewritten on every start from forceRandomSectionsOff, so
		// neither its stored value nor the default above outlasts startup. Going through instance
		// loads the root config if nothing has touched the manager yet.
		if(instance.boolForKey("forceRandomSectionsOff")) {
			PlayerPrefs.SetInt("BBRandomizeSectionNumbersKey", 0);
		} else {
			PlayerPrefs.SetInt("BBRandomizeSectionNumbersKey", 1);
		}

		if(!PlayerPrefs.HasKey("BBSkinMode")) {
			PlayerPrefs.SetInt("BBSkinMode", 0);
		}

		Dictionary<string, string> boolsToSet = new Dictionary<string, string>();
		boolsToSet.Add("BBCheatModeOn", string.Empty + PlayerPrefs.GetInt("BBCheatModeOn"));
		boolsToSet.Add("BBSkipIntro", string.Empty + PlayerPrefs.GetInt("BBSkipIntro"));
		boolsToSet.Add("BBSoundEffectsOn", string.Empty + PlayerPrefs.GetInt("BBSoundEffectsOn"));
		boolsToSet.Add("BBMusicOn", string.Empty + PlayerPrefs.GetInt("BBMusicOn"));
		boolsToSet.Add("BBQuickdiceOn", string.Empty + PlayerPrefs.GetInt("BBQuickdiceOn"));
	}

	/// <summary>
	/// Stores the language in PlayerPrefs and tells listeners to refresh; no config table changes.
	/// </summary>
	public void changeLanguage(string languageKey) {
			Debug.Log("change language: " + languageKey);
			PlayerPrefs.SetString("au.com.privivel.language", languageKey);
		
			BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
	}
		
	//Remove the things that only came from the book config file, leave everything else
	public void resetBookConfig() {
		// Notifies only when entries were actually removed. Their copies stay in tempConfig, so
		// lookups keep returning book values until resetTempConfig runs.
		bool hadContent = false;
		if(bookConfig.Count > 0) {
			hadContent = true;
		}
		bookConfig.Clear();
					
		if(hadContent && BBNotificationServer.instance != null) {
			BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
		}
	}
	
	//Wipe out everything but the book config file
	public void resetTempConfig() {
		bool hadContent = false;
		if(tempConfig.Count > 0) {
			hadContent = true;
		}
		tempConfig.Clear();
		
		// With book entries present, the else branch restores them into tempConfig and that call
		// posts the notification. When both tables were already empty, the else branch still runs
		// and posts with nothing added.
		if(hadContent && bookConfig.Count == 0 && BBNotificationServer.instance != null) {
			BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
		}
		else {
			addTempConfigEntries(bookConfig);
		}
	}
	
	public void writeUsedConfigsToDisk() {
		// Saves usedConfigs as JSON to configsThatWereUsed.txt in the documents directory.
		string filePath = BBSystemHelper.documentsDirectory() + "configsThatWereUsed.txt";
		
		BBSystemHelper.saveStringToFile(BBJSONParser.JsonEncode(usedConfigs), filePath);
	}
	
	public void addGameConfigEntries(BBHashTable newEntries) {
		foreach (string key in newEntries.Keys) {
			// Matching keys are overwritten, but tempConfig still wins over these values at
			// lookup.
			configuration[key] = newEntries[key];
		}
		
		if(BBNotificationServer.instance != null) {
			BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
		}
	}
	
	//add book config and temp config entries
	public void addBookConfigEntry(string key, string configValue) {
		// Writing both tables makes the value visible at once and lets resetTempConfig restore it
		// later.
		bookConfig[key] = configValue;
	 	tempConfig[key] = configValue;
		
		if(BBNotificationServer.instance != null) {
			BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
		}
	}
	
	//add book config and temp config entries
	public void addBookConfigEntries(BBHashTable newEntries) {
		foreach (string key in newEntries.Keys) {
			bookConfig[key] = newEntries[key];
		 	tempConfig[key] = newEntries[key];
		}
		
		if(BBNotificationServer.instance != null) {
			BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
		}
	}
	
	//only add to temp config entries
	public void addTempConfigEntries(BBHashTable newEntries) {
		foreach (string key in newEntries.Keys) {
			tempConfig[key] = newEntries[key];
		}
		
		if(BBNotificationServer.instance != null) {
			BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
		}		
	}
	
	/// <summary>
	/// True when the key is in tempConfig or configuration; the request is recorded even when the
	/// key is missing.
	/// </summary>
	public bool containsKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}
		
		// Only configuration can be null here, since tempConfig is chosen only after it reports
		// the key.
		if(useConfig == null) {
			return false;
		}

		if(useConfig.Contains(key)) {
			return true;
		} else {
			return false;
		}
	}
		
	public string[] stringArrayForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return null;
		}
		if(!useConfig.Contains(key)) {
			return null;
		}
		
		string temp = useConfig[key] as string;
		
		// Splits on every comma with no trimming, so "a, b" gives "a" and " b", and an empty
		// string gives one empty element. A stored value that is not a string makes temp null and
		// Split throws.
		string[] seperated = temp.Split(",".ToCharArray());
		return seperated;
	}
	
	public BBHashTable hashtableForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return null;
		}
		if(!useConfig.Contains(key)) {
			return null;
		}
		
		// Returns null both for a missing key and for a value of another type.
		return useConfig[key] as BBHashTable;
	}
		
	public BBArrayList arrayListForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return null;
		}
		if(!useConfig.Contains(key)) {
			return null;
		}
		
		return useConfig[key] as BBArrayList;
	}
		
	public string stringForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}
		
		if(useConfig == null) {
			return null;
		}

		if(!useConfig.Contains(key)) {
			return null;
		}

		return useConfig[key] as string; 
	}
	
	/// <summary>
	/// Drops everything from the last dot: "icons/sword.png" gives "icons/sword", "a.b.c" gives
	/// "a.b", and a value with no dot comes back unchanged.
	/// </summary>
	public string atlasKeyForKey(string key)
	{
		usedConfigs[key] = key;
		
		string val = stringForKey(key);
		if(val == null) {
			return val;
		}

		int pos = val.LastIndexOf('.');
		if(pos < 0) return val;

		return val.Substring(0, pos);
	}
	
	public int intForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return 0;
		}

		if(!useConfig.Contains(key)) {
			return 0;
		}

		// JSON numbers arrive as double and are truncated toward zero, so 3.9 gives 3 and -2.5
		// gives -2. Strings go through int.Parse in the current culture and throw unless whole
		// numbers; a missing key gives 0, the same as a stored 0.
		if(useConfig[key].GetType() == typeof(double)) {
			double temp = (double) useConfig[key];
			return (int) temp;
		}

		return int.Parse(useConfig[key] as string); 
	}
	
	/// <summary>
	/// Same as intForKey but keeps the fraction. A string is read with a dot as the decimal point,
	/// whatever the device's culture.
	/// </summary>
	public float floatForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return 0f;
		}

		if(!useConfig.Contains(key)) {
			return 0f;
		}

		// A double from JSON is narrowed to float; a missing key gives 0f.
		if(useConfig[key].GetType() == typeof(double)) {
			double temp = (double) useConfig[key];
			return (float) temp;
		}

		return float.Parse(useConfig[key] as string, CultureInfo.InvariantCulture); 
	}
	
	public Vector3 vector3ForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return Vector3.zero;
		}

		Vector3 result = Vector3.zero;

		// Read without a Contains check; a null or non-string value returns Vector3.zero.
		string temp = useConfig[key] as string; 
		if(temp == null) {
			return Vector3.zero;
		}
	
		// Needs at least three comma-separated numbers: "1,2.5,-3" gives (1, 2.5, -3). Fewer parts
		// throw IndexOutOfRangeException, and parts after the third are ignored.
		string[] values = temp.Split(",".ToCharArray());

		result.x = float.Parse(values[0], CultureInfo.InvariantCulture);
		result.y = float.Parse(values[1], CultureInfo.InvariantCulture);
		result.z = float.Parse(values[2], CultureInfo.InvariantCulture);

		return result;
	}
	
	/// <summary>
	/// Builds a Vector2 but returns Vector3 through Unity's implicit conversion, so z is always 0.
	/// Braces are trimmed first: "{10,20}" gives (10, 20, 0).
	/// </summary>
	public Vector3 vector2ForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return Vector3.zero;
		}

		Vector2 result = Vector2.zero;

		string temp = useConfig[key] as string; 
		if(temp == null) {
			return Vector3.zero;
		}
	
		char[] delim = "{}".ToCharArray();
		temp = temp.Trim(delim);
		
		string[] values = temp.Split(",".ToCharArray());

		result.x = float.Parse(values[0], CultureInfo.InvariantCulture);
		result.y = float.Parse(values[1], CultureInfo.InvariantCulture);

		return result;
	}
	
	/// <summary>
	/// Same brace-trimming parse without a lookup: "{0.5,1}" gives (0.5, 1). Needs at least two
	/// parts.
	/// </summary>
	public static Vector2 vector2FromString(string raw) {
		char[] delim = "{}".ToCharArray();
		raw = raw.Trim(delim);
		
		string[] values = raw.Split(",".ToCharArray());

		return new Vector2(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture));		
	}
	
	/// <summary>
	/// Accepts eight lowercase colour names or comma-separated components, falling back to white
	/// for a null value or fewer than three parts.
	/// </summary>
	public Color colorForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		Color result = Color.white;

		if(useConfig == null) {
			return result;
		}

		string temp = useConfig[key] as string; 
		if(temp == null) {
			return result;
		}

		if(temp == "black") {
			return Color.black;
		}
		if(temp == "white") {
			return Color.white;
		}
		if(temp == "green") {
			return Color.green;
		}
		if(temp == "blue") {
			return Color.blue;
		}
		if(temp == "red") {
			return Color.red;
		}
		if(temp == "yellow") {
			return Color.yellow;
		}
		if(temp == "grey") {
			return Color.grey;
		}
		if(temp == "gray") {
			return Color.gray;
		}
		
		string[] values = temp.Split(",".ToCharArray());
		if(values.Length < 3) {
			return Color.white;
		}

		// Each component above 1 is taken as 0-255 and divided by 255, otherwise used as 0-1:
		// "255,128,0" gives (1, 0.502, 0, 1). The test is per component, so "1,1,1" reads as
		// white.
		if(float.Parse(values[0], CultureInfo.InvariantCulture) > 1) {
			result.r = float.Parse(values[0], CultureInfo.InvariantCulture) / 255f;
		} else {
			result.r = float.Parse(values[0], CultureInfo.InvariantCulture);
		}
		
		if(float.Parse(values[1], CultureInfo.InvariantCulture) > 1) {
			result.g = float.Parse(values[1], CultureInfo.InvariantCulture) / 255f;
		} else {
			result.g = float.Parse(values[1], CultureInfo.InvariantCulture);
		}
		
		if(float.Parse(values[2], CultureInfo.InvariantCulture) > 1) {
			result.b = float.Parse(values[2], CultureInfo.InvariantCulture) / 255f;
		} else {
			result.b = float.Parse(values[2], CultureInfo.InvariantCulture);
		}
		
		// Alpha is optional and defaults to fully opaque.
		if(values.Length > 3) {
			if(float.Parse(values[3], CultureInfo.InvariantCulture) > 1) {
				result.a = float.Parse(values[3], CultureInfo.InvariantCulture) / 255f;
			} else {
				result.a = float.Parse(values[3], CultureInfo.InvariantCulture);
			}
		} else {
			result.a = 1f;
		}
		
		return result;
	}
	
	public bool boolForKey(string key) {
		usedConfigs[key] = key;
		
		BBHashTable useConfig = configuration;
		if(tempConfig.Contains(key)) {
			useConfig = tempConfig;
		}

		if(useConfig == null) {
			return false;
		}

		// Only the exact string YES is true; "yes", "true" or a JSON boolean all give false.
		string temp = useConfig[key] as string; 
		if(temp == "YES") {
			return true;
		} else {
			return false;
		}
	}
		
	public void dumpConfig() {
		// Prints temp, then book, then base entries; the TEMP lines show the values lookups
		// actually return for those keys.
		foreach (string key in tempConfig.Keys) {
			print("TEMP:" + key + " -> " + tempConfig[key]);
		}
		
		foreach (string key in bookConfig.Keys) {
			print("BOOK:" + key + " -> " + bookConfig[key]);
		}
		
		foreach (string key in configuration.Keys) {
			print(key + " -> " + configuration[key]);
		}
	}
	
	//loads a config and then adds those entries
	public void loadConfig(TextAsset configFile) {
		// Merges a JSON object into configuration, overwriting matching keys, without notifying
		// listeners.
		BBHashTable decoded = (BBHashTable)BBJSONParser.JsonDecode(configFile.text);
		foreach(string key in decoded.Keys) {
				configuration[key] = decoded[key];
		}
	}
	
	public void loadRootConfig() {
		if(didLoadRoot) {
			return;
		}
		didLoadRoot = true;
		
		//the config gets over written by the book specific config.
		configuration = (BBHashTable)BBJSONParser.JsonDecode((Resources.Load("Config/UnityConfig") as TextAsset).text);
		
		BBArrayList configNames = configuration["unityConfigFiles"] as BBArrayList;
		
		foreach(string configName in configNames) {
			loadConfigWithName(configName);
		}
	}
	
	public void loadConfigWithName(string configName) {
		TextAsset textAsset = Resources.Load("Config/" + configName) as TextAsset;
		// Setting the name lets the parse-failure log in loadConfigFromTextAsset say which file
		// failed.
		textAsset.name = configName;
		loadConfigFromTextAsset(textAsset);
	}
		
	public void loadConfigFromTextAsset(TextAsset config) {
		BBHashTable decoded = (BBHashTable)BBJSONParser.JsonDecode(config.text);
		
		// Unparseable JSON is logged and skipped, leaving configuration unchanged.
		if(decoded == null) {
			Debug.Log("CANNOT PARSE JSON CONFIG " + config.name);
			return;
		}
		
		foreach(string key in decoded.Keys) {
			configuration[key] = decoded[key];
		}
	}
	
	/// <summary>
	/// Reads a spec such as "key" or "key:3" from the record's value entry, the same string as
	/// BBGAMLKEY_VALUE, and compares it with the held quantity, default 1. Without "!" it returns
	/// true when fewer are held; with "!" when at least that many are. For "!key:2", holding 2
	/// gives true and holding 1 false; "none" always gives false.
	/// </summary>
	public static bool checkFilter(BBHashTable record) {
		string configValue = record["value"] as string;
		
		if(configValue == "none") {
			return false; 
		}
		
		bool negated = false;
		if(configValue.StartsWith("!")) {
			negated = true;
			// Replace removes every "!", not only the leading one.
			configValue = configValue.Replace("!", string.Empty);
		}

		string[] parts = configValue.Split(":".ToCharArray());
		int quantity = 1;
		if(parts.Length > 1) {
			quantity = int.Parse(parts[1]);
		}
	
		int heldQuantity = BBGameController.instance.character.inventoryItemQuantity(parts[0]);
		if(negated) {
			if(heldQuantity < quantity) {
				return false;
			} else {
				return true;
			}
		}
		
		if(heldQuantity >= quantity) {
			return false;
		} else {
			return true;
		}
	}
}
