/*
 * Runs all bullet logic on the server. Spawning schedules a despawn after lifeTime. Every
 * collision cuts the velocity to a fifth. When the hit collider's root is tagged Player, it spawns
 * a networked effect at the first contact point, starts a coroutine to despawn that effect after
 * hitEffectLifetime, and despawns the bullet for everyone.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;

public class ServerBullet : NetworkBehaviour
{
    [Header("Ballistics")]
    [SerializeField] float diameter = 0.006f;   // 6 mm
    [SerializeField] float lifeTime = 5f;     // seconds

    [Header("Hit effect")]
    [SerializeField] NetworkObject hitEffectPrefab;
    [SerializeField] float hitEffectLifetime = 2f;

    /* ── init ─────────────────────────────────────────────────────── */
    Rigidbody rb;

    void Awake() => rb = GetComponent<Rigidbody>();

    public override void OnNetworkSpawn()
    {
        // Clients only hold a replicated copy, so the lifetime timer runs on the server alone.
        if (!IsServer) return;          // only the server simulates physics

        // Auto-despawn after lifetime
        Invoke(nameof(AutoDespawn), lifeTime);
    }

    /// <summary>
    /// Tests the topmost transform's tag, so a hit on any child collider of a player counts.
    /// </summary>
    bool IsPlayer(Collider col) =>
        col.transform.root.CompareTag("Player");

    /* ── collision handling (SERVER ONLY) ─────────────────────────── */
    void OnCollisionEnter(Collision c)
    {
        // Clients get collision callbacks too, but Netcode allows only the server to spawn and
        // despawn objects.
        if (!IsServer) return;

        // Applies to every collision, not only player hits, e.g. 100 m/s drops to 20 m/s and a
        // second impact drops it to 4 m/s.
        rb.linearVelocity *= 0.2f;        // bullet loses most of its speed

        if (IsPlayer(c.collider))
            RegisterHit(c.GetContact(0).point, c.collider);
    }

    void RegisterHit(Vector3 hitPoint, Collider col)
    {
        Debug.Log($"[SERVER] BB hit PLAYER <{col.transform.root.name}>");

        /* spawn impact effect on everyone     */
        if (hitEffectPrefab != null)
        {
            // Spawn needs the prefab to carry a NetworkObject that is registered with the network
            // manager.
            var fx = Instantiate(hitEffectPrefab.gameObject, hitPoint, Quaternion.identity)
                     .GetComponent<NetworkObject>();
            fx.Spawn();                           // plays naturally on all clients
            StartCoroutine(DespawnEffectLater(fx, hitEffectLifetime));
        }

        /* destroy bullet for everyone         */
        if (NetworkObject.IsSpawned) NetworkObject.Despawn(true);
    }

    IEnumerator DespawnEffectLater(NetworkObject no, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The null and IsSpawned checks cover an effect that was already destroyed or despawned by
        // other means.
        if (no != null && no.IsSpawned) no.Despawn(true);
    }

    /* ── housekeeping ─────────────────────────────────────────────── */
    void AutoDespawn()
    {
        // The IsSpawned check avoids calling Despawn again when a player hit has already removed
        // the bullet.
        if (NetworkObject.IsSpawned) NetworkObject.Despawn(true);   // removes for all
    }
}
