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
		return GetComponent<ParticleSystem>();
	}
}
