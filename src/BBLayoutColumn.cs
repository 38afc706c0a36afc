/*
 * Column component that only stores its owning BBLayoutPage.
 */
using UnityEngine;

public class BBLayoutColumn : MonoBehaviour
{
	
	public BBLayoutPage page;
	
}
