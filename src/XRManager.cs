using Unity.Multiplayer;
using UnityEngine;
using UnityEngine.XR.Management;

public class XRManager: MonoBehaviour
{
    /// <summary>
    /// The mask must equal Server exactly, so a role that also includes the client keeps XR
    /// running.
    /// </summary>
    void Awake()
    {
        // 1. Is this instance acting as the Dedicated Server?
        bool isDedicatedServer = MultiplayerRolesManager.ActiveMultiplayerRoleMask == MultiplayerRoleFlags.Server;

        // 2. If so, tear down the XR subsystems
        if (isDedicatedServer)
            DisableXR();

    }

    /// <summary>
    /// Does nothing when no XR general settings exist.
    /// </summary>
    void DisableXR()
    {
        var xrSettings = XRGeneralSettings.Instance;

        if (xrSettings != null)
        {
            Debug.Log("Disabling XR for Dedicated Server...");
            xrSettings.Manager.DeinitializeLoader();
        }
    }
}
