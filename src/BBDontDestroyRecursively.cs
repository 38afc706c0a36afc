using UnityEngine;

/// <summary>
/// DontDestroyOnLoad keeps this GameObject and its children across scene loads.
/// </summary>
public class BBDontDestroyRecursively : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.gameObject);
	}
}
