/*
 * Marks its game object to survive scene loads once it wakes.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	public void Awake () {
		DontDestroyOnLoad(this);
	}
}
