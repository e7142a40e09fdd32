/*
 * Drives the scene camera from pointer and touch input. It tells taps from drags, pans within set
 * bounds, and zooms by pinching, with cameraState choosing which input is handled each frame.
 * Awake scales zoom sizes to the screen aspect and derives panning limits. The limits are
 * recomputed whenever the orthographic size changes so the view never shows beyond the bound
 * rectangle. Other objects subscribe to events for move, zoom and tap.
 */
using System.Collections.Generic;
using DG.Tweening;
using Gameplay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    public enum CAMERA_STATE
    {
        FREE,
        MOVE,
        ZOOM,
        LOCK,
        NONE
    }

    public Camera myCamera;
    [SerializeField] private Transform myTransform;
    public GraphicRaycaster gr = null;

    public CAMERA_STATE cameraState;
    public static CameraController Instance;

    private float ratio;
    private float screenRatio;
    public float topBound;
    public float bottomBound;
    public float leftBound;
    public float rightBound;
    /// <summary>
    /// These are the camera-centre limits: the bounds pulled in by half the view height
    /// (orthographic size) and half the view width (size × screenRatio). For example, topBound 10
    /// with size 5 gives topLimit 5.
    /// </summary>
    private float topLimit;
    private float bottomLimit;
    private float leftLimit;
    private float rightLimit;
    public float orthoZoomSpeed;

    public float maxOrtho = 5.76f;
    public float minOrtho = 4f;
    public float maxDeltaDistance;

    /// <summary>
    /// isTap is cleared by a timer, so a press held longer than maxTimeForTap is no longer a tap.
    /// </summary>
    private bool isTap;
    public float maxTimeForTap = 1f;

    public bool checkHoldAction;
    public float maxTimeForHold = 2f;
    
    private Vector3 previousMousePos;
    private Vector3 mouseDownPos;
    private bool onUI;

    public delegate void CameraEvent();

    public event CameraEvent OnCameraMove;
    public event CameraEvent OnCameraZoom;
    public delegate void CameraEvent2(Vector3 position);

    public event CameraEvent2 OnTap;

    private void Awake()
    {
        // Instance is the most recently woken controller.
        Instance = this;

        screenRatio = (float)Screen.width / Screen.height;
        ratio = (float)Screen.height / Screen.width;
        // Ratio against 16:9 landscape, as TutorialScene's; a 1024x768 screen gives 0.75 / 0.5625 =
        // 1.333, so narrower screens get larger sizes.
        ratio = ratio / (9 / 16f);
        maxOrtho = CameraOrthographicSizeCalculator(maxOrtho);
        minOrtho = CameraOrthographicSizeCalculator(minOrtho);
        myCamera.orthographicSize = maxOrtho;

        // The drag threshold is scaled by the same aspect ratio as the zoom sizes.
        maxDeltaDistance = CameraOrthographicSizeCalculator(maxDeltaDistance);
        // The starting limits use maxOrtho, the size just set.
        topLimit = topBound - myCamera.orthographicSize;
        bottomLimit = bottomBound + myCamera.orthographicSize;
        leftLimit = leftBound + myCamera.orthographicSize * screenRatio;
        rightLimit = rightBound - myCamera.orthographicSize * screenRatio;
    }
    
    private void Update()
    {

        if (cameraState == CAMERA_STATE.FREE)
        {
            if (Input.GetMouseButtonDown(0))
            {
                var pointerE = new PointerEventData(null) {position = Input.mousePosition};
                var rl = new List<RaycastResult>();
                // A press that hits any UI element sets onUI, and that disables both dragging and
                // tapping until the next press.
                gr.Raycast(pointerE, rl);
                if (rl.Count > 0)
                    onUI = true;
                else onUI = false;
                
                previousMousePos = Input.mousePosition;
                mouseDownPos = previousMousePos;
                isTap = true;
                CancelInvoke("CheckForTap");
                Invoke("CheckForTap", maxTimeForTap);
                if (checkHoldAction)
                {
                    CancelInvoke("CheckForHold");
                    Invoke("CheckForHold", maxTimeForHold);
                }

            }
            else if (Input.GetMouseButton(0) && !onUI)
            {
                // Drag starts when one frame moves more than maxDeltaDistance, or when the total
                // from the press exceeds five times that amount.
                if ((Input.mousePosition - previousMousePos).magnitude > maxDeltaDistance ||
                    Vector3.Distance(mouseDownPos, Input.mousePosition) > 5 * maxDeltaDistance)
                {
                    cameraState = CAMERA_STATE.MOVE;
                    if (OnCameraMove != null)
                    {
                        OnCameraMove();
                    }

                    // From here previousMousePos holds a world point, because the MOVE branch
                    // subtracts world positions.
                    previousMousePos = myCamera.ScreenToWorldPoint(Input.mousePosition);
                }
                else
                {
                    previousMousePos = Input.mousePosition;
                }
            }
            else if (Input.GetMouseButtonUp(0) && !onUI)
            {
                // A press that became a drag is released in the MOVE branch, so only presses that
                // never started dragging can raise OnTap here.
                if (isTap && OnTap != null)
                {
                    OnTap(Input.mousePosition);
                }
            }
        }
        else if (cameraState == CAMERA_STATE.MOVE)
        {
            if (Input.GetMouseButton(0))
            {
                var currentPos = myCamera.ScreenToWorldPoint(Input.mousePosition);
                var deltaPos = currentPos - previousMousePos;
                // Subtracting the world delta moves the camera against the finger, so the scene
                // follows the pointer.
                myTransform.position -= deltaPos;
                // The world point is read again after moving the camera, so the next delta is
                // measured against the new view.
                previousMousePos = myCamera.ScreenToWorldPoint(Input.mousePosition);

                var pos = myTransform.position;
                pos.x = Mathf.Clamp(pos.x, leftLimit, rightLimit);
                pos.y = Mathf.Clamp(pos.y, bottomLimit, topLimit);
                // z is pinned at -10 so clamping never moves the camera along its depth axis.
                pos.z = -10f;
                myTransform.position = pos;
            }
            else
            {
                cameraState = CAMERA_STATE.FREE;
            }
        }
        else if (cameraState == CAMERA_STATE.ZOOM)
        {
            if (Input.touchCount == 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // The difference is positive when the fingers move closer, which increases the
                // size and zooms out.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                myCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
                myCamera.orthographicSize = Mathf.Clamp(myCamera.orthographicSize, minOrtho, maxOrtho);

                // A new size changes the visible half-extents, so the limits and position are
                // recomputed to keep the view in bounds.
                topLimit = topBound - myCamera.orthographicSize;
                bottomLimit = bottomBound + myCamera.orthographicSize;
                leftLimit = leftBound + myCamera.orthographicSize * screenRatio;
                rightLimit = rightBound - myCamera.orthographicSize * screenRatio;
                var pos1 = myTransform.position;
                pos1.x = Mathf.Clamp(pos1.x, leftLimit, rightLimit);
                pos1.y = Mathf.Clamp(pos1.y, bottomLimit, topLimit);
                pos1.z = -10f;
                myTransform.position = pos1;
            }
            else
            {
                cameraState = CAMERA_STATE.FREE;
            }
        }


        // Two touches take over from FREE or MOVE after the state handling, so the zoom branch
        // runs from the next frame. In LOCK or NONE, no input is handled.
        if (Input.touchCount == 2)
        {
            if (cameraState == CAMERA_STATE.MOVE || cameraState == CAMERA_STATE.FREE)
            {
                cameraState = CAMERA_STATE.ZOOM;
                if (OnCameraZoom != null)
                {
                    OnCameraZoom();
                }
            }
        }
    }

    private void CheckForTap()
    {
        isTap = false;
    }

    /// <summary>
    /// If the pointer is still down and the camera is still free when the hold timer fires, it only
    /// writes a log line.
    /// </summary>
    private void CheckForHold()
    {
        if (Input.GetMouseButton(0) && cameraState == CAMERA_STATE.FREE)
        {

            Debug.Log("hold successfully");
        }
    }
    

    private float CameraOrthographicSizeCalculator(float currentSize)
    {
        // Scales by the aspect factor from Awake; with ratio 1.333, a size of 4 becomes 5.33.
        var newSize = currentSize * ratio;
        return newSize;
    }

    /// <summary>
    /// return [Min-X, Max-X, Max-Y, Min-Y]
    /// </summary>
    public float[] GetBound(float orthoSize)
    {
        // Uses the same formula as the live limits, but for any given size, so callers can test a
        // zoom level in advance.
        var bounds = new float[4];
        bounds[2] = topBound - orthoSize;
        bounds[3] = bottomBound + orthoSize;
        bounds[0] = leftBound + orthoSize * screenRatio;
        bounds[1] = rightBound - orthoSize * screenRatio;
        return bounds;
    }
    
    public void Shake(float duration, Vector3 pos, int vibrato = 10, float randomness = 0.0f,
        Ease typeEase = Ease.InElastic)
    {
        // Stops tweens already running on the transform so shakes do not pile up.
        myTransform.DOKill( );
        myTransform.DOShakePosition(duration, pos, vibrato, randomness).SetEase(typeEase);
    }

    public void SetToDefaultPosition()
    {
        // Goes back to the origin at z -10 with maximum zoom, refreshes the limits for that size,
        // and closes the current UI.
        myTransform.position = Vector3.back * 10f;
        myCamera.orthographicSize = maxOrtho;
        topLimit = topBound - myCamera.orthographicSize;
        bottomLimit = bottomBound + myCamera.orthographicSize;
        leftLimit = leftBound + myCamera.orthographicSize * screenRatio;
        rightLimit = rightBound - myCamera.orthographicSize * screenRatio;
        SingletonMonoBehaviour<UIManager>.Instance.CloseCurrentUI(true);
    }

    /// <summary>
    /// Lets other code raise the same tap event that a real tap raises.
    /// </summary>
    public void EventOnTap(Vector3 position)
    {
        if (OnTap != null)
        {
            OnTap(position);
        }
    }

    void OnDestroy()
    {
        // Drops every subscriber so listeners do not outlive the camera.
        OnCameraMove = null;
        OnCameraZoom = null;
        OnTap = null;
    }
}
