/*
 * Serializable wrapper holding one archer data text asset.
 */
using UnityEngine;

[System.Serializable]
public struct ReadArcher
{
	public TextAsset data;
}
