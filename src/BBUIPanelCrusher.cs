using UnityEngine;

/// <summary>
/// Hides its panel by scaling it to nothing (from Start on); unsmash gives back the scale it had.
/// </summary>
public class BBUIPanelCrusher : MonoBehaviour
{
	Vector3 _fullScale;
	bool _smashed;

	void Start()
	{
		smash();
	}

	public void smash()
	{
		if (_smashed)
		{
			return;
		}
		_fullScale = transform.localScale;
		transform.localScale = Vector3.zero;
		_smashed = true;
	}

	public void unsmash()
	{
		if (!_smashed)
		{
			return;
		}
		transform.localScale = _fullScale;
		_smashed = false;
	}
}
