/*
 * Holds one flag per marker, written and read by ImageEffect.
 */
using UnityEngine;

public class Novice : MonoBehaviour {
	public bool iSaccurateHitTime = false;
}
