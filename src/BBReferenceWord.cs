/*
 * Exposes a TextMesh for other code to set; Start does nothing.
 */
using UnityEngine;

public class BBReferenceWord : MonoBehaviour {
	
	public TextMesh textMesh;
	
	void Start() {
		
	}
}
