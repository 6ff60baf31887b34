/*
 * Handles bullet lifetime and hits, with both run only on the server. The bullet despawns after
 * lifeTime seconds, or on striking a TargetHealth, which it damages; any other hit cuts its speed
 * and spin to 35 percent.
 */
using Unity.Netcode;
using UnityEngine;

public class ProjectileBullet : NetworkBehaviour
{
    [SerializeField] float lifeTime = 5f;
    [SerializeField] int damage = 10;
    float spawnTime;

    Rigidbody _rb;

    /// <summary>
    /// The lifetime counts from instantiation, not from network spawn.
    /// </summary>
    void Awake() => spawnTime = Time.time;

    void Update()
    {
        if (!IsServer) return;
        // Example: with lifeTime 5, the bullet despawns on the first frame more than 5 s after
        // Awake.
        if (Time.time - spawnTime > lifeTime) NetworkObject.Despawn();
    }
    void OnEnable()
    {
        if (TryGetComponent<Rigidbody>(out var rb))
            _rb = rb;
    }

    void OnCollisionEnter(Collision col)
    {
        if (!IsServer) return;

        if (col.collider.TryGetComponent<TargetHealth>(out var target))
        {
            target.ApplyDamageServerRpc(damage);
            NetworkObject.Despawn(true);
        }
        else
        {
            // With no Rigidbody cached, hits on non-targets leave the bullet unchanged.
            if (_rb == null) return;

            _rb.linearVelocity *= 0.35f;          // гасим скорость до 35 %
            _rb.angularVelocity *= 0.35f;          // притормаживаем вращение
        }
    }
}
