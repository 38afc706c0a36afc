/*
 * Creates the scene-control object from a prefab unless a config manager instance is already
 * present, in which case this creator destroys itself. Before creating it, Awake settles the
 * language stored in PlayerPrefs. With nothing stored, a single supported language is used as is;
 * otherwise the system language is matched against the supported French, Spanish, Italian or
 * German. A stored language that is no longer supported is reset to the first supported language.
 */
using UnityEngine;

public class BBControllerCreator: MonoBehaviour
{
		public GameObject sceneControlPrefab;
		public BBLanguage[] supportedLanguages = new BBLanguage[1];
	
		void Awake()
		{
		
				// This check must run first, because the early return skips both the language
				// writes and the prefab instantiation.
				if (BBConfigManager.instance != null)		// already exists. Not our problem.
				{
						Destroy(gameObject);
						return;
			}
		
				if (!PlayerPrefs.HasKey("au.com.privivel.language"))
				{
					// With one supported language there is nothing to choose, so for example
					// supportedLanguages = {GERMAN} stores "de" whatever the system language is.
					if(supportedLanguages.Length == 1) {
						Debug.Log("setting language to default:" + supportedLanguages[0]);
						PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( supportedLanguages[0] ) );
					} else {
					
						// An English or unmatched system language writes no key here, so later
						// reads that default to "en" pick English.
						if (Application.systemLanguage == SystemLanguage.French && lannguageIsSupported(BBLanguage.FRENCH)) {
							PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( BBLanguage.FRENCH ));
						}
						if (Application.systemLanguage == SystemLanguage.Spanish && lannguageIsSupported(BBLanguage.SPANISH)) {
							PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( BBLanguage.SPANISH ) );
						}
						if (Application.systemLanguage == SystemLanguage.Italian && lannguageIsSupported(BBLanguage.ITALIAN)) {
							PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( BBLanguage.ITALIAN ));
						}
						if (Application.systemLanguage == SystemLanguage.German && lannguageIsSupported(BBLanguage.GERMAN)) {
							PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( BBLanguage.GERMAN ));
						}
					}
					
				} else {
					
					// Each check fires only when the stored code's language has been removed from
					// supportedLanguages; for example, a stored "it" with {ENGLISH, FRENCH}
					// becomes "en". A stored "en" is never reset.
					if( !lannguageIsSupported(BBLanguage.FRENCH) && PlayerPrefs.GetString("au.com.privivel.language") == "fr" ) {
						PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( supportedLanguages[0] )  );
					}
					if( !lannguageIsSupported(BBLanguage.SPANISH) && PlayerPrefs.GetString("au.com.privivel.language") == "es" ) {
						PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( supportedLanguages[0] )  );
					}
					if( !lannguageIsSupported(BBLanguage.ITALIAN) && PlayerPrefs.GetString("au.com.privivel.language") == "it" ) {
						PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( supportedLanguages[0] )  );
					}
					if( !lannguageIsSupported(BBLanguage.GERMAN) && PlayerPrefs.GetString("au.com.privivel.language") == "de" ) {
						PlayerPrefs.SetString("au.com.privivel.language", twoLetterLanguageCode( supportedLanguages[0] )  );
					}
				}
				
				GameObject objectCreated = (Instantiate(sceneControlPrefab) as GameObject);
		objectCreated.name = "_SCENE_CONTROL";
    	}
		
	/// <summary>
	/// Any value not matched below falls back to "en".
	/// </summary>
	public static string twoLetterLanguageCode( BBLanguage langEnum ) {
		if( langEnum == BBLanguage.ENGLISH ) return "en";
		if( langEnum == BBLanguage.FRENCH ) return "fr";
		if( langEnum == BBLanguage.SPANISH ) return "es";
		if( langEnum == BBLanguage.ITALIAN ) return "it";
		if( langEnum == BBLanguage.GERMAN ) return "de";
		
		return "en";
	}
	/// <summary>
	/// A linear scan of the inspector array, where duplicate entries make no difference.
	/// </summary>
	public bool lannguageIsSupported( BBLanguage langEnum ) {
		for( int i = 0; i < supportedLanguages.Length; i++ ) if( supportedLanguages[i] == langEnum ) return true;
		return false;
	}
}
