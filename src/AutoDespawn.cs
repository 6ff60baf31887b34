/*
 * Despawns this network object on the server once its particle system has stopped playing.
 */
using UnityEngine;
using Unity.Netcode;

public class AutoDespawn : NetworkBehaviour
{
    private ParticleSystem ps;

    void Awake() {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (IsServer && !ps.IsAlive())
        {
            NetworkObject.Despawn();    // server despawns
        }
    }
}
