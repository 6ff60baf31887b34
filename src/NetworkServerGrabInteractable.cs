/*
 * An XR grab interactable that mirrors selection to the server. When it is selected locally, it
 * asks the server to give ownership to the sending client and make the body kinematic. When the
 * selection ends, it asks the server to remove ownership and restore dynamic physics.
 */
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

[RequireComponent(typeof(NetworkObject))]
[RequireComponent(typeof(NetworkTransform))]
[RequireComponent(typeof(NetworkRigidbody))]
[RequireComponent(typeof(Rigidbody))]
public class NetworkServerGrabInteractable : XRGrabInteractable
{
    private NetworkObject netObj;
    private NetworkRigidbody netRb;
    private Rigidbody rb;

    protected override void Awake()
    {
        base.Awake();
        netObj = GetComponent<NetworkObject>();
        netRb = GetComponent<NetworkRigidbody>();
        rb = GetComponent<Rigidbody>();
    }

    protected override void OnSelectEntered(SelectEnterEventArgs args)
    {
        base.OnSelectEntered(args);
        // Each local select sends this RPC, even when this client already owns the object.
        RequestGrabServerRpc();
    }

    [ServerRpc(RequireOwnership = false)]
    private void RequestGrabServerRpc(ServerRpcParams rpc = default)
    {
        // The new owner is taken from the RPC sender id, not from an argument.
        netObj.ChangeOwnership(rpc.Receive.SenderClientId);
        rb.isKinematic = true;
        netRb.SetIsKinematic(true);
    }

    protected override void OnSelectExited(SelectExitEventArgs args)
    {
        base.OnSelectExited(args);
        RequestReleaseServerRpc();
    }

    [ServerRpc(RequireOwnership = false)]
    private void RequestReleaseServerRpc(ServerRpcParams rpc = default)
    {
        // Ownership goes back to the server whichever client sent the release.
        netObj.RemoveOwnership();
        rb.isKinematic = false;
        netRb.SetIsKinematic(false);
    }
}
