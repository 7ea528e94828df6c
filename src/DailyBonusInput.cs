using UnityEngine;

/// <summary>
/// Turns touch or mouse drags into catcher x targets; only the x coordinate of the world point is
/// used.
/// </summary>
public class DailyBonusInput
{
    private Camera m_camera; //Main camera.
    private bool m_enabled; //If mechanism is enabled or not.
    private bool m_WasEnabled; //Whether touch tracking has been started.

    public float m_inputCameraDepth = 35f; //Length of the raycast it should fire.

    public event FloatEvent CatcherTargetMove;
    public event BasicEvent CatcherTargetStop;

    //Destroys the object and the event handlers.
    public void Destroy()
    {
        CatcherTargetMove = null;
        CatcherTargetStop = null;
        ADMSManager.EndTrackTouch();
    }

    //Key function.
    public void UpdateInput()
    {
        // Touch tracking begins the first frame input is enabled and is ended only in Destroy;
        // UpdateTrackTouch runs every frame regardless.
        if (enabled)
        {
            if (!m_WasEnabled)
            {
                m_WasEnabled = true;
                ADMSManager.StartTrackTouch(string.Empty);
            }
            
            HandleTouches();
            HandleMouse();
        }
        ADMSManager.UpdateTrackTouch();
    }

    //Handles input from mobile devices.
    void HandleTouches()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch steers the catcher, and any further fingers are ignored.
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                StopCatcherTarget();
            }
            else
            {
                UpdateCatcherTarget(touch.position);
            }
        }
    }

    //Handles mouse input for desktop testing
    void HandleMouse()
    {
        //Check for mouse
        if (Input.GetMouseButtonUp(0))
        {
            StopCatcherTarget();
        }
        if (Input.GetMouseButton(0))
        {
            UpdateCatcherTarget(Input.mousePosition);
        }
    }

    //Checks if the input is in the same position as a collider and moves the catcher to its position.
    void UpdateCatcherTarget(Vector3 screenPosition)
    {
        // The z value is the distance from the camera for ScreenToWorldPoint, so it sets the depth
        // plane that screen x maps onto.
        screenPosition = new Vector3(screenPosition.x, screenPosition.y, m_inputCameraDepth);
        if (CatcherTargetMove != null)
            CatcherTargetMove(m_camera.ScreenToWorldPoint(screenPosition).x);
    }

    //Stops the catcher.
    void StopCatcherTarget()
    {
        if (CatcherTargetStop != null)
            CatcherTargetStop();
    }

    //Camera.
    public Camera camera
    {
        get { return m_camera; }
        set { m_camera = value; }
    }

    //Whether or not the mechanism is enabled.
    public bool enabled
    {
        get { return m_enabled; }
        set { m_enabled = value; }
    }
}
