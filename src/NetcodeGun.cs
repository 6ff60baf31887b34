/*
 * Lets a networked VR gun be grabbed, released and fired. On clients the XR grab events set a
 * local held flag and send server RPCs. The server gives ownership to the grabbing client and
 * makes the body kinematic, and on release hands it back to the server and restores physics.
 * Firing is gated on the client by ownership, the held flag and a cooldown, and the server spawns
 * the networked bullet at the muzzle pose the client sent.
 */
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;

using UnityEngine.XR.Interaction.Toolkit.Interactables;
using UnityEngine.XR.Interaction.Toolkit;

[RequireComponent(typeof(NetworkObject))]
[RequireComponent(typeof(NetworkTransform))]
[RequireComponent(typeof(NetworkRigidbody))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(XRGrabInteractable))]
public class NetcodeGun : NetworkBehaviour
{
    [Header("Muzzle & Bullet")]
    [SerializeField] Transform muzzle;
    /// <summary>
    /// Must carry a Rigidbody, because FireServerRpc sets its velocity before spawning it.
    /// </summary>
    [SerializeField] NetworkObject bulletPrefab;
    [SerializeField] float muzzleVelocity = 120f;

    [Header("Fire control")]
    [SerializeField] float fireRate = 5f;   // выстрелов в секунду

    XRGrabInteractable grab;
    Rigidbody rb;
    NetworkRigidbody netRb;
    /// <summary>
    /// Earliest Time.time at which the next shot is allowed; it is only read and advanced on the
    /// firing client.
    /// </summary>
    float nextFireTime;
    bool isHeldLocal;

    void Awake()
    {
        grab = GetComponent<XRGrabInteractable>();
        rb = GetComponent<Rigidbody>();
        netRb = GetComponent<NetworkRigidbody>();
        // Without a muzzle, bullets start at the gun's own pivot and facing.
        if (muzzle == null) muzzle = transform;
        // With throwing off, letting go does not hand the controller's velocity to the gun.
        grab.throwOnDetach = false;
    }

    // ---------- подписка: исполняется ТОЛЬКО у клиента ----------

    public override void OnNetworkSpawn()
    {
        // Listeners are attached only on clients, and despawn removes the same three.
        if (!IsClient) return;
        grab.selectEntered.AddListener(OnGrab);    // ↔ локально
        grab.selectExited.AddListener(OnRelease);
        grab.activated.AddListener(OnActivate);
    }
    public override void OnNetworkDespawn()
    {
        if (!IsClient) return;
        grab.selectEntered.RemoveListener(OnGrab);
        grab.selectExited.RemoveListener(OnRelease);
        grab.activated.RemoveListener(OnActivate);
    }

    // ---------- захват / отпуск ----------

    void OnGrab(SelectEnterEventArgs a)
    {
        isHeldLocal = true;
        GrabServerRpc(NetworkManager.LocalClientId);   // просим владение
    }

    void OnRelease(SelectExitEventArgs a)
    {
        isHeldLocal = false;
        ReleaseServerRpc();                            // возвращаем серверу
    }

    // ---------- RPC-обёртки ----------

    [ServerRpc(RequireOwnership = false)]
    void GrabServerRpc(ulong clientId)
    {
        // The new owner comes from the caller's argument, and ownership is only changed when it
        // differs.
        if (NetworkObject.OwnerClientId != clientId)
            NetworkObject.ChangeOwnership(clientId);

        rb.isKinematic = true;
        netRb.SetIsKinematic(true);
    }

    [ServerRpc(RequireOwnership = false)]
    void ReleaseServerRpc(ServerRpcParams rpc = default)
    {
        // A release from anyone but the current owner is ignored, so a second hand letting go
        // cannot drop the gun from its holder.
        if (NetworkObject.OwnerClientId != rpc.Receive.SenderClientId) return;
        // A server-owned gun has no ownership to remove.
        if (NetworkObject.OwnerClientId != NetworkManager.ServerClientId)
            NetworkObject.RemoveOwnership();

        rb.isKinematic = false;
        netRb.SetIsKinematic(false);
    }

    // ---------- выстрел ----------

    void OnActivate(ActivateEventArgs a)
    {
        if (!IsOwner || !isHeldLocal) return;
        if (Time.time < nextFireTime) return;
        // Example: a fireRate of 5 gives a 0.2 s gap, so a trigger pull within 0.2 s of the last
        // shot is dropped.
        nextFireTime = Time.time + 1f / fireRate;

        FireServerRpc(muzzle.position, muzzle.forward);
    }

    [ServerRpc(RequireOwnership = false)]
    void FireServerRpc(Vector3 origin, Vector3 dir)
    {
        if (bulletPrefab == null) return;

        GameObject g = Instantiate(bulletPrefab.gameObject,
                                    origin,
                                    Quaternion.LookRotation(dir));
        // The muzzle forward is a unit vector, so the bullet leaves at muzzleVelocity, e.g. 120
        // m/s.
        g.GetComponent<Rigidbody>().linearVelocity = dir * muzzleVelocity;
        g.GetComponent<NetworkObject>().Spawn();
    }
}
