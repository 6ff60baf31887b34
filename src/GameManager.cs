/*
 * Exposes the most recently woken instance as a static reference and maps each client id onto one
 * of the configured spawn transforms.
 */
using Unity.Multiplayer;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.XR;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    [SerializeField] private Transform[] spawnPoints;

    void Awake() => Instance = this;

    public Transform GetSpawnPoint(ulong clientId)
    {
        if (spawnPoints == null || spawnPoints.Length == 0)
            return transform;                         // fallback
        // Wraps the id into range so ids cycle through the points, e.g. client 5 with 3 points
        // gets index 2.
        int idx = (int)(clientId % (ulong)spawnPoints.Length);
        return spawnPoints[idx];
    }
}
