using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An effect the combat plays for any of the IDs in weaponIDList (result names or weapon gameIDs).
/// </summary>
public class GWCombatParticle : MonoBehaviour
{
	public List<string> weaponIDList;

	public ParticleSystem GetParticles()
	{
		ParticleSystem particles = GetComponent<ParticleSystem>();
		if (particles == null)
		{
			foreach (Transform child in transform)
			{
				particles = child.GetComponent<ParticleSystem>();
				if (particles != null)
				{
					break;
				}
			}
		}
		return particles;
	}
}
