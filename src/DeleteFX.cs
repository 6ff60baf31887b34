using Unity.Netcode;
using UnityEngine;

public class DeleteFX : NetworkBehaviour
{
    [SerializeField] float lifeTime = 2f;

    /// <summary>
    /// Clients never start the timer; the server's despawn removes it everywhere.
    /// </summary>
    public override void OnNetworkSpawn()
    {
        /* Only the server assigns the timer */
        if (IsServer)
            Invoke(nameof(DespawnSelf), lifeTime);
    }

    void DespawnSelf()
    {
        if (NetworkObject.IsSpawned)
            NetworkObject.Despawn(true);   // clients see disappear + SFX
    }
}
