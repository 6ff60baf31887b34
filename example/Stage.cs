/*
 * Builds the objects that the example and the tests share: plain nodes, a rig with a head and two
 * hands, a networked player, an inactive bullet prefab and a gun. Each builder returns the
 * component the caller works with. Player and Gun call Spawn only after their components and
 * fields are in place, because Spawn runs OnNetworkSpawn on the object's network behaviours right
 * away.
 */
using Unity.Netcode;
using UnityEngine;

public static class Stage
{
    public static Transform Node(Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var t = new GameObject("node").transform;
        (t.parent, t.position) = (parent, (parent ? parent.position : Vector3.zero) + new Vector3(x, y, z));
        return t;
    }

    public static VRRigReference Rig()
    {
        var rig = new GameObject("XR Origin").AddComponent<VRRigReference>();
        rig.root = rig.transform;
        (rig.head, rig.leftHand, rig.rightHand) = (Node(rig.root, 0, 1.7f), Node(rig.root, -0.3f, 1.2f, 0.3f), Node(rig.root, 0.3f, 1.2f, 0.3f));
        return rig;
    }

    public static NetworkPlayer Player()
    {
        var player = new GameObject("Player") { tag = "Player" };
        var avatar = player.AddComponent<NetworkPlayer>();
        avatar.root = Node(player.transform);
        (avatar.head, avatar.leftHand, avatar.rightHand, avatar.body) = (Node(avatar.root), Node(avatar.root), Node(avatar.root), Node(avatar.root));
        player.AddComponent<PlayerRespawnSimple>();
        player.AddComponent<TargetHealth>();
        player.AddComponent<Collider>();
        // Spawn comes after every component is added, so each network behaviour on the player gets
        // OnNetworkSpawn.
        player.AddComponent<NetworkObject>().Spawn();
        return avatar;
    }

    // An inactive object serves as a prefab asset.
    public static NetworkObject Prefab<T>(string name) where T : Component
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<T>();
        return prefab.AddComponent<NetworkObject>();
    }

    public static NetcodeGun Gun(NetworkObject bulletPrefab)
    {
        var gun = new GameObject("Gun").AddComponent<NetcodeGun>();
        // The prefab is set before Spawn, so it is already there when OnNetworkSpawn runs.
        Host.Set(gun, "bulletPrefab", bulletPrefab);
        gun.NetworkObject.Spawn();
        return gun;
    }
}
