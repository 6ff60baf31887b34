// Stand-in of XR Core Utils: the XR origin of the local rig.
using UnityEngine;

namespace Unity.XR.CoreUtils;

public class XROrigin : MonoBehaviour
{
    public Camera Camera;

    public bool MoveCameraToWorldLocation(Vector3 desiredWorldLocation)
    {
        transform.position = transform.position + (desiredWorldLocation - Camera.transform.position);
        return true;
    }
}
