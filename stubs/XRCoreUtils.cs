// Stand-in of XR Core Utils (Unity.XR.CoreUtils): the XR origin of the local rig.
using UnityEngine;

namespace Unity.XR.CoreUtils
{
    public class XROrigin : MonoBehaviour
    {
        public Camera Camera;

        // Moves the origin so that its camera ends at the given world position.
        public bool MoveCameraToWorldLocation(Vector3 desiredWorldLocation)
        {
            transform.position = transform.position + (desiredWorldLocation - Camera.transform.position);
            return true;
        }
    }
}
