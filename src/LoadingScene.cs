/*
 * Loading scene controller that shows or hides its image each time it is enabled, following
 * isShowImage.
 */
using UnityEngine;

public class LoadingScene : SSController
{
    public GameObject img;
    [HideInInspector]
    public bool isShowImage = true;

    public LoadingScene()
    {
    }

    public override void OnEnable()
    {
        base.OnEnable();
        img.SetActive(isShowImage);
    }
}
