using UnityEngine;

/// <summary>
/// Keeps the home position its object has at Start; moveToLerp brings the object back there from
/// where it was when orientationWillChange was called.
/// </summary>
public class BBOrientationMover : MonoBehaviour
{
	Vector3 _homePosition;
	Vector3 _fromPosition;

	void Start()
	{
		_homePosition = transform.localPosition;
		_fromPosition = _homePosition;
	}

	public void orientationWillChange()
	{
		_fromPosition = transform.localPosition;
	}

	public void moveToLerp(float lerp)
	{
		transform.localPosition = Vector3.Lerp(_fromPosition, _homePosition, lerp);
	}
}
