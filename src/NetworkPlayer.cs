/*
 * Copies the local VR rig's root, head and hand poses onto this networked avatar in each
 * LateUpdate, on the owning instance only, and eases the body toward the head position.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.XR;

public class NetworkPlayer : NetworkBehaviour
{
    public Transform root;
    public Transform head;
    public Transform leftHand;
    public Transform rightHand;

    public Transform body;

    /// <summary>
    /// SmoothDamp's running velocity, carried from frame to frame.
    /// </summary>
    private Vector3 _currentVelocity;

    private void LateUpdate()
    {
        // The local rig belongs to the local player, so non-owners leave these transforms alone.
        if (!IsOwner)
            return;

        root.SetPositionAndRotation(VRRigReference.Singleton.root.position, VRRigReference.Singleton.root.rotation);

        head.SetPositionAndRotation(VRRigReference.Singleton.head.position, VRRigReference.Singleton.head.rotation);
        leftHand.SetPositionAndRotation(VRRigReference.Singleton.leftHand.position,
                                        VRRigReference.Singleton.leftHand.rotation);
        rightHand.SetPositionAndRotation(VRRigReference.Singleton.rightHand.position,
                                         VRRigReference.Singleton.rightHand.rotation);

        // The body follows the head's position with roughly 0.1 s of lag and takes none of its
        // rotation.
        body.position = Vector3.SmoothDamp(body.position, VRRigReference.Singleton.head.position, ref _currentVelocity, 0.1f);
    }

}
