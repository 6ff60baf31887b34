/*
 * On clients, hooks the grab interactable's select events at network spawn and unhooks them at
 * despawn, turning each grab or release into a server RPC. The server gives ownership to the RPC
 * sender and freezes the rigidbody on grab. On release it checks that the sender still owns the
 * object before clearing ownership and restoring physics.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;
using Unity.Netcode;
using Unity.Netcode.Components;


// Hands ownership and the kinematic state to whoever grabs or releases the object.
[RequireComponent(typeof(NetworkObject))]
[RequireComponent(typeof(NetworkTransform))]   // position / rotation
[RequireComponent(typeof(NetworkRigidbody))]         // velocity & kinematic flag
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(XRGrabInteractable))]
public class NetcodeGrabLogic : NetworkBehaviour
{
    XRGrabInteractable grab;
    Rigidbody rb;
    NetworkRigidbody netRb;

    void Awake()
    {
        grab = GetComponent<XRGrabInteractable>();
        rb = GetComponent<Rigidbody>();
        netRb = GetComponent<NetworkRigidbody>();
    }

    public override void OnNetworkSpawn()
    {
        // Server-only instances skip subscribing, while a host is also a client and still
        // subscribes.
        if (!IsClient) return;
        grab.selectEntered.AddListener(OnSelectEntered);
        grab.selectExited.AddListener(OnSelectExited);
    }

    public override void OnNetworkDespawn()
    {
        // Mirrors the spawn check, so only listeners that were actually added get removed.
        if (!IsClient) return;
        grab.selectEntered.RemoveListener(OnSelectEntered);
        grab.selectExited.RemoveListener(OnSelectExited);
    }

    // ─────────────── CLIENT SIDE ───────────────
    void OnSelectEntered(SelectEnterEventArgs _)
    => RequestGrabServerRpc(NetworkManager.LocalClientId);

    void OnSelectExited(SelectExitEventArgs _)
    => RequestReleaseServerRpc();

    [ServerRpc(RequireOwnership = false)]
    void RequestGrabServerRpc(ulong grabbingClient, ServerRpcParams rpc = default)
    {
        // RequireOwnership = false lets any client, not just the current owner, request the grab,
        // and ownership goes to the sender id read from the RPC parameters.
        NetworkObject.ChangeOwnership(rpc.Receive.SenderClientId);
        // Both the local rigidbody and the networked kinematic flag are set, so the body stops
        // simulating while it is held.
        rb.isKinematic = true;
        netRb.SetIsKinematic(true);
    }

    [ServerRpc(RequireOwnership = false)]
    void RequestReleaseServerRpc(ServerRpcParams rpc = default)
    {
        // Ignores a release from a client that no longer owns the object, e.g. after another
        // client grabbed it, so a late release can't strip the new holder's ownership.
        if (NetworkObject.OwnerClientId != rpc.Receive.SenderClientId) return;
        // RemoveOwnership hands ownership back to the server before physics is switched back on.
        NetworkObject.RemoveOwnership();
        rb.isKinematic = false;
        netRb.SetIsKinematic(false);
    }
}
