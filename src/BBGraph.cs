/*
 * Draws a debug grid every frame: 1024 blue horizontal lines at world y -512 to 511 and 1024 green
 * vertical lines, each 1024 units long, around the object's x.
 */
using UnityEngine;

public class BBGraph : MonoBehaviour {

	void Update() {
		Vector3 currentPos = transform.position;
		Vector3 targetPos = transform.position;
		
		for(int i=-512; i<512; i++) {
			currentPos.x = transform.position.x - 512;
			currentPos.y = i;
			
			targetPos.x = transform.position.x + 512;
			targetPos.y = i;
			
			Debug.DrawLine(currentPos, targetPos, Color.blue);
		}
		
		for(int i=-512; i<512; i++) {
			currentPos.x = transform.position.x - i;
			currentPos.y = 512;
			
			targetPos.x = transform.position.x - i;
			targetPos.y = -512;
			
			Debug.DrawLine(currentPos, targetPos, Color.green);
		}
	}
}
