// Stand-in of Netcode for GameObjects: one process plays host, and RPCs run in place when called.
using System;
using System.Linq;
using UnityEngine;

namespace Unity.Netcode
{
    public class ServerRpcAttribute : Attribute { public bool RequireOwnership = true; }
    public class ClientRpcAttribute : Attribute { }

    /// <summary>
    /// Here the sender is always the local client, whereas Netcode reports the client that actually
    /// sent the RPC.
    /// </summary>
    public struct ServerRpcReceiveParams { public ulong SenderClientId => NetworkManager.Singleton.LocalClientId; }
    public struct ServerRpcParams { public ServerRpcReceiveParams Receive; }

    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;
        public static NetworkManager Singleton { get; internal set; } = new();
        public bool IsServer = true, IsClient = true;
        public ulong LocalClientId;
        void Awake() => Singleton = this;
    }

    public class NetworkVariable<T>
    {
        public T Value;
        public NetworkVariable(T value = default) => Value = value;
    }

    public sealed class NetworkObject : MonoBehaviour
    {
        public bool IsSpawned { get; private set; }
        public ulong OwnerClientId { get; private set; }

        public void Spawn()
        {
            IsSpawned = true;
            foreach (var b in GetComponents()) b.OnNetworkSpawn();
        }

        public void Despawn(bool destroy = true)
        {
            foreach (var b in GetComponents()) b.OnNetworkDespawn();
            IsSpawned = false;
            if (destroy) Destroy(gameObject);
        }

        NetworkBehaviour[] GetComponents() => gameObject.components.OfType<NetworkBehaviour>().ToArray();
        /// <summary>
        /// Ownership changes with no server or spawn check; Netcode lets only the server change it,
        /// and only on a spawned object.
        /// </summary>
        public void ChangeOwnership(ulong newOwnerClientId) => OwnerClientId = newOwnerClientId;
        public void RemoveOwnership() => OwnerClientId = NetworkManager.ServerClientId;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public NetworkObject NetworkObject => GetComponent<NetworkObject>();
        public bool IsServer => NetworkManager.IsServer;
        public bool IsClient => NetworkManager.IsClient;
        public ulong OwnerClientId => NetworkObject.OwnerClientId;
        public bool IsOwner => OwnerClientId == NetworkManager.LocalClientId;
        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
    }
}

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour { }
    public class NetworkRigidbody : NetworkBehaviour
    {
        public void SetIsKinematic(bool isKinematic) => GetComponent<Rigidbody>().isKinematic = isKinematic;
    }
}
