/*
 * Empty scene controller; it adds nothing to SSController's behaviour.
 */
using UnityEngine;

public class CreditScene : SSController
{
    public CreditScene()
    {

    }
}
