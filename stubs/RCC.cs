// Stand-in for the car-controller asset's classes that src/ drives: the camera with its modes (the C
// key switches them, as the asset does), the car's control and clutch state, and the orbit camera's
// drag state. It drives no car and moves no camera.
using UnityEngine;
using UnityEngine.EventSystems;

public class RCC_Camera : MonoBehaviour
{
    public enum CameraMode { TPS, FPS }

    public Transform playerCar;
    public GameObject pivot;
    public CameraMode cameraMode;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            cameraMode = cameraMode == CameraMode.TPS ? CameraMode.FPS : CameraMode.TPS;
        }
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true, automaticClutch = true;
    public float clutchInput;
}

public class RCC_CameraOrbit : MonoBehaviour
{
    public static RCC_CameraOrbit Instance;
    public PointerEventData dragData;
    public bool isDragging;

    void Awake()
    {
        Instance = this;
    }
}
