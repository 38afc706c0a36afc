using UnityEngine;

/// <summary>
/// Pops a panel in and out with BBPopupper.
/// </summary>
public class BBPopupPanelAction : MonoBehaviour
{
	public GameObject panelToPop;
	
	public void popup()
	{
		BBPopupper.lerpPop(panelToPop.transform);
	}
	
	public void unpop()
	{
		BBPopupper.lerpUnpop(panelToPop.transform);
	}
}
