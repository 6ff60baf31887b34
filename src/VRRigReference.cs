/*
 * Gives static access to the local XR rig's transforms, set by the most recent Awake.
 */
using UnityEngine;

public class VRRigReference : MonoBehaviour
{
    public static VRRigReference Singleton;

    public Transform root;
    public Transform head;
    public Transform leftHand;
    public Transform rightHand;

    private void Awake()
    {
        // A later instance replaces the earlier one.
        Singleton = this;
    }
}
