/*
 * Holds the ordered points an enemy model moves between by proximity.
 */
using UnityEngine;
using System.Collections.Generic;

public class GWDisplayPoint : MonoBehaviour
{
	public List<Transform> proximityPointList;
}
