using UnityEngine;

/// <summary>
/// Pops a panel in and out with BBPopupper; "popup" may also arrive as a message.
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
