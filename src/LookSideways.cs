using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns the RCC camera pivot left or right in FPS mode, by animation triggers or by a fixed angle.
/// </summary>
public class LookSideways : MonoBehaviour {

    public CanvasGroup lookSidewaysGUI;
    public bool enableKeys = true;
    public float rotAngle = 30;

    Transform cameraTransform;
    RCC_Camera RCC_Camera;
    Animator anim;

    void Start () {

        RCC_Camera = GetComponent<RCC_Camera>();

        if (RCC_Camera)
            Debug.Log("RCC_Camera found!");

        // Throws if there is no RCC_Camera on this object, even though the null check above only
        // logs.
        cameraTransform = RCC_Camera.pivot.transform;
        anim = cameraTransform.GetComponent<Animator>();

        if (cameraTransform)
            Debug.Log("Camera transform found");

        // The look buttons are dimmed and disabled outside FPS mode, checked every 0.2 seconds
        // rather than every frame.
        InvokeRepeating("CheckGUI", .2f, .2f);

    }

    void Update () {

        LookSidePC();

    }

    void CheckGUI()
    {

        if (!lookSidewaysGUI)
            return;

        if (RCC_Camera.cameraMode != RCC_Camera.CameraMode.FPS)
        {
            lookSidewaysGUI.alpha = .2f;
            lookSidewaysGUI.interactable = false;
        }
        else
        {
            lookSidewaysGUI.alpha = 1f;
            lookSidewaysGUI.interactable = true;
        }

    }

    void LookSidePC()
    {
        // If it's allowed PC control && RCC_Camera && Camera Holder
        if (!enableKeys || !RCC_Camera || !cameraTransform)
            return;

        // Right
        if (Input.GetKeyDown(KeyCode.Keypad6))
            LookRight();

        // Left
        if (Input.GetKeyDown(KeyCode.Keypad4))
            LookLeft();

        // Reset
        if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.C))
            LookReset();


    }

    public void LookRight()
    {
        // If no RCC camera or cameraTransform found, no action.
        if (!RCC_Camera || !cameraTransform)
            return;

        // If RCC camera is not in FPS mode, return to center and return.
        if (RCC_Camera.cameraMode != RCC_Camera.CameraMode.FPS)
        {
            LookReset();
            return;
        }

        // If the pivot has an Animator, the turn is left to its triggers and rotAngle is not used.
        if (anim)
        {
            // Rotating right
            anim.SetTrigger("LookRight");
        }
        else
        {
            // Rotating right
            cameraTransform.localRotation = Quaternion.Euler(0, rotAngle, 0);
        }

    }

    public void LookLeft()
    {
        // If no RCC camera or cameraTransform found, no action.
        if (!RCC_Camera || !cameraTransform)
            return;

        // If RCC camera is not in FPS mode, return to center and return.
        if (RCC_Camera.cameraMode != RCC_Camera.CameraMode.FPS)
        {
            LookReset();
            return;
        }

        if (anim)
        {
            // Rotating left
            anim.SetTrigger("LookLeft");
        }
        else
        {
            // Rotating left
            cameraTransform.localRotation = Quaternion.Euler(0, -rotAngle, 0);
        }

    }

    public void LookReset()
    {
        // If no RCC camera or cameraTransform found, no action.
        if (!RCC_Camera || !cameraTransform)
            return;

        if (anim)
        {
            // Reset rotation
            anim.SetTrigger("LookReset");
        }
        else
        {
            // Reset rotation
            cameraTransform.localRotation = Quaternion.Euler(0, 0, 0);
        }

    }

}
