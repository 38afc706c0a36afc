using UnityEngine;

public class BBConfigTextMesh : MonoBehaviour {
	public string configKey;
	public Color textColor;
	public float maxWidth;
	TextMesh theMesh;
	// Use this for initialization
	void Start () {
		theMesh=(TextMesh) GetComponent(typeof(TextMesh));
		theMesh.text=BBConfigManager.instance.stringForKey(configKey);
		theMesh.font.material.color=textColor;
		Vector3 newScale=transform.localScale;
		// Shrinks all axes by 0.5 per step until the rendered width fits maxWidth, stopping before
		// the scale would reach zero.
		while (renderer.bounds.size.x>maxWidth && newScale.x>0.5f) {
			
			newScale.x-=0.5f;
			newScale.y-=0.5f;
			newScale.z-=0.5f;
			transform.localScale=newScale;
		}
		BBFontController.setLabelFont(theMesh);
		// The observer lets the text refresh when the config changes.
		if (BBNotificationServer.instance!=null) {
			BBNotificationServer.instance.addObserver(gameObject,"BBConfigDidUpdate");
		}
	}
	
	public void BBConfigDidUpdate() {
		theMesh.text=BBConfigManager.instance.stringForKey(configKey);
	}
}
