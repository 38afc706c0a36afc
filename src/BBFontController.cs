/*
 * Picks fonts from inspector-assigned font sets through one scene controller that is looked up
 * lazily. The chosen set index is persisted under "BBFontSetIndex", read back in Start and wrapped
 * when stepped. The text-font getters read fontSetsLOW when the orientation controller reports
 * HIGH resolution mode and fontSets otherwise, pulling the index back inside fontSets first.
 * Static helpers put the label or handwritten font, with its material, onto a TextMesh.
 */
using UnityEngine;

/// <summary>
/// One named group of regular, bold and italic fonts; fontKey is what keyForTextFont returns.
/// </summary>
[System.Serializable]
public class BBFontSet
{
	public string fontKey;
    public Font regular;
    public Font bold;
    public Font italic;
}

public class BBFontController : MonoBehaviour
{
	public static float staticFontCharacterSize = 0.5f;
	
    private static BBFontController sharedInstance;

    public int currentFontSetIndex = 0;
    public float currentFontSize;
    public bool dynamicFonts = true;
    
    public BBFontSet[] fontSets;
    public BBFontSet[] fontSetsLOW;
    
    public Font labelFont;
    public Font handwrittenFont;


    /// <summary>
    /// The first successful FindObjectOfType result is cached; with no controller in the scene it
    /// logs and returns null, and the static helpers below dereference it without a check.
    /// </summary>
    public static BBFontController instance
    {
        get
        {
            if (sharedInstance == null)
            {
            	sharedInstance = FindObjectOfType(typeof(BBFontController)) as BBFontController;
                if (sharedInstance == null)
                {
                    Debug.Log("Could not locate a BBFontController object. You have to have exactly one BBFontController in the scene.");
                    return null; // no controller in the scene
                }
            }
			
			return sharedInstance;
        }        
    }



    void Start()
    {
        // The inspector value is kept when no preference exists; the stored index is not
        // range-checked here, so the getters clamp it later.
        if (PlayerPrefs.HasKey("BBFontSetIndex"))
        {
            currentFontSetIndex = PlayerPrefs.GetInt("BBFontSetIndex", 0);
        }
    }
    

    /// <summary>
    /// Wraps once rather than by modulo: with 3 sets, index 2 + 1 = 3 becomes 0 and 0 - 1 = -1
    /// becomes 2, but 0 + 5 = 5 also becomes 0. The result is saved immediately.
    /// </summary>
    public void incrementFontSetIndex(int increment)
    {
        currentFontSetIndex += increment;
        if (currentFontSetIndex >= fontSets.Length)
        {
            currentFontSetIndex = 0;            
        }
        if(currentFontSetIndex < 0)
        {
            currentFontSetIndex = fontSets.Length - 1;
        }
        
        PlayerPrefs.SetInt("BBFontSetIndex", currentFontSetIndex);
    }


    /// <summary>
    /// dynamicFonts is false in HIGH resolution mode and true in every other mode.
    /// </summary>
    public void updateDynamicFlag()
    {
        if (BBOrientationController.instance.resolutionMode == BBResolutionMode.HIGH)
        {
            dynamicFonts = false;
        }
        else
        {
            dynamicFonts = true;
        }
    }


    public Font regularTextFont()
    {
        // HIGH mode indexes fontSetsLOW with the unclamped index, so fontSetsLOW needs an entry
        // for every index that fontSets can reach.
        if (BBOrientationController.instance.resolutionMode == BBResolutionMode.HIGH)
        {
            return fontSetsLOW[currentFontSetIndex].regular;
        }
        
		// An index left past the end, for example a stored preference after fontSets shrank, is
		// pulled back to the last entry and written back into the field.
		if( currentFontSetIndex > fontSets.Length - 1 ) currentFontSetIndex = fontSets.Length - 1;
        return fontSets[currentFontSetIndex].regular;
    }

    
    public Font boldTextFont()
    {
        if (BBOrientationController.instance.resolutionMode == BBResolutionMode.HIGH)
        {
            return fontSetsLOW[currentFontSetIndex].bold;
        }
        
		if( currentFontSetIndex > fontSets.Length - 1 ) currentFontSetIndex = fontSets.Length - 1;
        return fontSets[currentFontSetIndex].bold;
    }
    
    
    public Font italicTextFont()
    {
        if (BBOrientationController.instance.resolutionMode == BBResolutionMode.HIGH)
        {
            return fontSetsLOW[currentFontSetIndex].italic;
        }
        
		if( currentFontSetIndex > fontSets.Length - 1 ) currentFontSetIndex = fontSets.Length - 1;
        return fontSets[currentFontSetIndex].italic;
    }


    /// <summary>
    /// Always reads fontSets, whatever the resolution mode.
    /// </summary>
    public string keyForTextFont()
    {
    	if( currentFontSetIndex > fontSets.Length - 1 ) currentFontSetIndex = fontSets.Length - 1;
		return fontSets[currentFontSetIndex].fontKey;
   }
    
    
    /// <summary>
    /// The renderer's material is switched along with the font so the mesh draws with that font's
    /// own material.
    /// </summary>
    public static void setLabelFont( TextMesh theMesh )
    {
    	Font theFont = instance.labelFont;
        theMesh.font = theFont;
        theMesh.renderer.material = theFont.material;
    }
    

    public static void setHandwrittenFont( TextMesh theMesh )
    {
    	Font theFont = instance.handwrittenFont;
        theMesh.font = theFont;
        theMesh.renderer.material = theFont.material;
    }
	
    
}
