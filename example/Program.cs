// The engine's part: builds the scene, runs frames, plays the user's hands and the physics engine.
using static System.Console;
using System.Linq;
using Unity.Netcode;
using Unity.XR.CoreUtils;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

Transform Node(string name, Transform parent, float x = 0, float y = 0, float z = 0)
{
    var t = new GameObject(name).transform;
    t.parent = parent;
    t.position = new Vector3(x, y, z);
    return t;
}

var network = new GameObject("NetworkManager").AddComponent<NetworkManager>();
network.LocalClientId = 1;   // the host's local player acts as client 1
Host.Set(new GameObject("GameManager").AddComponent<GameManager>(), "spawnPoints", new[] { Node("Spawn 0", null, -5), Node("Spawn 1", null, 5, 0, 8) });
new GameObject("XRManager").AddComponent<XRManager>();
new GameObject("Log filter").AddComponent<SuppressNetcodeReparentError>();

var rig = new GameObject("XR Origin").AddComponent<VRRigReference>();
rig.root = rig.transform;
rig.head = Node("Camera", rig.root, 0, 1.7f);
rig.leftHand = Node("Left hand", rig.root, -0.3f, 1.2f, 0.3f);
rig.rightHand = Node("Right hand", rig.root, 0.3f, 1.2f, 0.3f);
rig.gameObject.AddComponent<XROrigin>().Camera = rig.head.gameObject.AddComponent<Camera>();
rig.gameObject.AddComponent<CharacterController>();

var player = new GameObject("Player") { tag = "Player" };
var avatar = player.AddComponent<NetworkPlayer>();
avatar.root = Node("Avatar", player.transform);
(avatar.head, avatar.leftHand, avatar.rightHand, avatar.body) = (Node("Head", avatar.root), Node("L", avatar.root), Node("R", avatar.root), Node("Body", avatar.root));
player.AddComponent<PlayerRespawnSimple>();
player.AddComponent<TargetHealth>();
var playerCollider = player.AddComponent<Collider>();
player.AddComponent<NetworkObject>().Spawn();
player.GetComponent<NetworkObject>().ChangeOwnership(network.LocalClientId);

var bullet = new GameObject("Bullet");
bullet.SetActive(false);   // a prefab asset
bullet.AddComponent<Rigidbody>();
bullet.AddComponent<ProjectileBullet>();
var gun = new GameObject("Gun").AddComponent<NetcodeGun>();
var muzzle = Node("Muzzle", gun.transform, 0, 0, 0.3f);
Host.Set(gun, "muzzle", muzzle);
Host.Set(gun, "bulletPrefab", bullet.AddComponent<NetworkObject>());
gun.transform.SetPositionAndRotation(new Vector3(0, 1, 1), Quaternion.LookRotation(new Vector3(1, 0, 1)));
gun.NetworkObject.Spawn();
var grab = gun.GetComponent<XRGrabInteractable>();

rig.root.SetPositionAndRotation(new Vector3(2, 0, 3), Quaternion.LookRotation(new Vector3(0, 0, -1)));
Host.Frame();
float gap = Vector3.Distance(avatar.body.position, rig.head.position);
for (int i = 0; i < 30; i++) Host.Frame();
WriteLine($"1. rig moved: avatar head {avatar.head.position}, right hand {avatar.rightHand.position} (rig {rig.head.position}, {rig.rightHand.position}); " +
                  $"body to head {gap:F2} m after 1 frame, {Vector3.Distance(avatar.body.position, rig.head.position):F3} after 31");

XRInteractionManager.SelectEnter(grab);
WriteLine($"2. grabbed: owner {gun.OwnerClientId}, kinematic {gun.GetComponent<Rigidbody>().isKinematic}");

for (int pull = 0; pull < 10; pull++)
{
    Host.Frame(0.25f);
    XRInteractionManager.Activate(grab);
    Host.Frame(0.05f);
    XRInteractionManager.Activate(grab);   // sooner than 1 / fireRate
}
var fired = Object.FindObjectsOfType<ProjectileBullet>();
WriteLine($"3. 20 pulls, every second one 0.05 s after the last: {fired.Length} bullets, first at {fired[0].transform.position} " +
                  $"(muzzle {muzzle.position}), velocity {fired[0].GetComponent<Rigidbody>().linearVelocity}");

int hits = 0;
while (player.transform.position.x == 0) Host.Collide(fired[hits++].gameObject, playerCollider, Vector3.zero);
WriteLine($"4. hit {hits} respawns: rig camera {rig.head.position} (spawn point {GameManager.Instance.GetSpawnPoint(1).position}), " +
                  $"player {player.transform.position}, avatar root {avatar.root.position}, rig root {rig.root.position}; " +
                  $"bullets left {Object.FindObjectsOfType<ProjectileBullet>().Length}");

XRInteractionManager.SelectExit(grab);
WriteLine($"5. released: owner {gun.OwnerClientId}, kinematic {gun.GetComponent<Rigidbody>().isKinematic}");
