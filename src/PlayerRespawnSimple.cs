/*
 * Moves the owning player's local XR rig to a respawn pose when the server calls the client RPC.
 * Start caches the rig's XROrigin and CharacterController on the owner only, so the RPC does
 * nothing on other instances or when no XROrigin was found. The teleport turns the controller off,
 * places the origin so the camera lands on the given point, then snaps this object and the avatar
 * root to the rig root.
 */
using Unity.Netcode;
using Unity.XR.CoreUtils;   // XROrigin
using UnityEngine;

public class PlayerRespawnSimple : NetworkBehaviour
{
    XROrigin xrOrigin;
    CharacterController localCC;
    NetworkPlayer netPlayer;
    void Start()
    {
        // Only the owner works with the shared local rig.
        if (!IsOwner) return;

        if (VRRigReference.Singleton == null)
        {
            Debug.LogError("VRRigReference.Singleton не найден!");
            return;
        }

        var rigRoot = VRRigReference.Singleton.root.gameObject;
        xrOrigin = rigRoot.GetComponent<XROrigin>();
        localCC = rigRoot.GetComponent<CharacterController>();
        netPlayer = GetComponent<NetworkPlayer>();
        
        if (xrOrigin == null)
            Debug.LogError("На VR-Rig root нет XROrigin!");
        if (localCC == null)
            Debug.LogError("На VR-Rig root нет CharacterController!");
    }

    // ----- сервер → всем клиентам -----
    [ClientRpc]
    public void TeleportOwnerClientRpc(Vector3 camPos, Quaternion camRot)
    {
        if (!IsOwner || xrOrigin == null) return;

        // 1) временно выключаем CC-коллайдер
        if (localCC)
        {
            // While it is enabled, a CharacterController can override direct moves of its
            // transform.
            localCC.enabled = false;
        }


        // 2) ставим XR-Origin и камеру
        xrOrigin.transform.rotation = camRot;
        // Shifts the origin so the camera, not the origin, ends at camPos, which absorbs the
        // headset's offset within the play space.
        xrOrigin.MoveCameraToWorldLocation(camPos);

        // Snaps at once rather than waiting for NetworkPlayer's next LateUpdate copy.
        transform.SetPositionAndRotation(VRRigReference.Singleton.root.position, VRRigReference.Singleton.root.rotation);
        if(netPlayer != null && netPlayer.root != null)
        {
            netPlayer.root.SetPositionAndRotation(VRRigReference.Singleton.root.position, VRRigReference.Singleton.root.rotation);
        }
        // 3) включаем CC обратно уже на новом месте
        if (localCC)
        {
            localCC.enabled = true;
        }
    }
}
