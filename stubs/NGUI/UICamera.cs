// Stand-in for the NGUI toolkit: UICamera, sends input to UI objects; Notify delivers a message to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The camera that sees the UI: the camera of the first UICamera that wakes.</summary>
    public static Camera currentCamera;

    /// <summary>World position of the last touch.</summary>
    public static Vector3 lastWorldPosition = Vector3.zero;

    void Awake()
    {
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    /// <summary>Sends the message to the object's behaviours, if the object is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }
}
