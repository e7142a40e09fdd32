// Stand-in for the SS scene manager asset (SSController, SSCallBackDelegate), in the customised form the game calls:
// the controller on the root of each scene. SSSceneManager calls OnSet(data) then OnShow when it shows the scene, and
// OnHide before the scene goes; Awake, Start, OnEnable and OnDisable come from the frame loop as for any MonoBehaviour
// (a scene's Start runs as it is made, before OnSet, as after a scene load).
using UnityEngine;

public delegate void SSCallBackDelegate(SSController ctrl);

public class SSController : MonoBehaviour
{
    // Set by SSSceneManager: the scene name this controller was opened under, and what to call when it is closed.
    internal string sceneName;
    internal SSCallBackDelegate onDeactive;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void OnSet(object data)
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }
}
