using UnityEngine;

/// <summary>
/// A number from minValue to maxValue that keeps changing until it is clicked; the click stops it
/// and sends pickFunction to owner with this action, whose chosenValue holds the number.
/// </summary>
public class BBCloneRandomNumberAction : MonoBehaviour
{
	public UILabel numberLabel;
	public int minValue = 0;
	public int maxValue = 3;
	public float spinInterval = 0.1f;
	public GameObject owner;
	public string pickFunction = "didPickNumber";

	public int chosenValue;

	bool _spinning;
	float _nextSpinTime;

	public void reset()
	{
		_spinning = false;
		chosenValue = minValue;
		numberLabel.text = string.Empty;
	}

	public void startSpinning()
	{
		_spinning = true;
		_nextSpinTime = Time.time;
	}

	void Update()
	{
		if (!_spinning || Time.time < _nextSpinTime)
		{
			return;
		}
		chosenValue = Random.Range(minValue, maxValue + 1);
		numberLabel.text = chosenValue.ToString();
		_nextSpinTime = Time.time + spinInterval;
	}

	void OnClick()
	{
		if (!_spinning)
		{
			return;
		}
		_spinning = false;
		owner.SendMessage(pickFunction, this);
	}
}
