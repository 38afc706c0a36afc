/*
 * Turns this object's children on or off according to the orientation controller's double-column
 * state. Each layout has its own allow flag, and when neither allowed case matches, the children
 * are hidden.
 */
using UnityEngine;

public class BBInventoryColumnActivator : MonoBehaviour
{
	public bool showsInDoubleColumn = false;
	public bool showsInSingleColumn = true;
	
	private void updateDisplay()
	{
		if (showsInDoubleColumn && BBOrientationController.instance.doubleColumn) {
			show();	
		} else if (showsInSingleColumn && !BBOrientationController.instance.doubleColumn) {
			show();	
		} else {
			hide();
		}
	}
	
	public void hide()
	{
        gameObject.setChildrenActive(false);
	}
	
	public void show()
	{
        gameObject.setChildrenActive(true);
	}
}
