/*
 * Serializable wrapper holding one barrack data text asset.
 */
using UnityEngine;

[System.Serializable]
public struct ReadBarrack
{
    public TextAsset data;
}
