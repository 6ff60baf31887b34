/*
 * Keeps server-side hit points that reset to max on reaching zero and then have the owning client
 * teleported to its spawn point.
 */
using Unity.Netcode;
using UnityEngine;

public class TargetHealth : NetworkBehaviour
{
    public int maxHp = 100;
    NetworkVariable<int> hp = new(100);

    void Awake() => hp.Value = maxHp;

    public void ApplyDamageServerRpc(int dmg)
    {
        if (!IsServer) return;

        hp.Value -= dmg;
        // Example: with maxHp 100 and damage 10, the tenth hit reaches 0 and triggers a respawn.
        if (hp.Value <= 0)
        {
            hp.Value = maxHp;

            Transform spawnPoint = GameManager.Instance.GetSpawnPoint(OwnerClientId);

            // Needs a PlayerRespawnSimple on the same object.
            GetComponent<PlayerRespawnSimple>().TeleportOwnerClientRpc(spawnPoint.position,
                                                                spawnPoint.rotation);
        }
    }
}
