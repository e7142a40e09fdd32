using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effects of the reward popup (0 the star burst, 1 the victory burst), played again where
/// they are asked for.
/// </summary>
public class FBX_Effect : MonoBehaviour
{
    public List<GameObject> effects = new List<GameObject>();

    public void Show(int effectIndex, Vector3 worldPos)
    {
        GameObject effect = effects[effectIndex];
        effect.transform.position = worldPos;
        // Turning it off and on restarts it.
        effect.SetActive(false);
        effect.SetActive(true);
    }
}
