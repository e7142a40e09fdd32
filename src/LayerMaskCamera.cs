/*
 * Holds the indexes of Unity's built-in Default (0) and TransparentFX (1) layers.
 */
using UnityEngine;

public class LayerMaskCamera {
    public int Default = 0;
    public int TransparentFX = 1;
}
