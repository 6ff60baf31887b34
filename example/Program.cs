// The engine's part: builds the scene, runs frames, plays the user's hands and the physics engine.
using System.Linq;
using Unity.Netcode;
using Unity.XR.CoreUtils;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;
using static Stage;
using static System.Console;

var network = new GameObject("NetworkManager").AddComponent<NetworkManager>();
network.LocalClientId = 1;   // the host's local player acts as client 1
// The spawn points are written straight into the private field. In PlayerTests, client 5 with
// three points gets the third, so here client 1 would get the second point, (5, 0, 8).
Host.Set(new GameObject("GameManager").AddComponent<GameManager>(), "spawnPoints", new[] { Node(null, -5), Node(null, 5, 0, 8) });
new GameObject("XRManager").AddComponent<XRManager>();
new GameObject("Log filter").AddComponent<SuppressNetcodeReparentError>();
var rig = Rig();
// The head is the XROrigin's camera, so a teleport moves the root by the gap between the head and
// the target.
rig.gameObject.AddComponent<XROrigin>().Camera = rig.head.gameObject.AddComponent<Camera>();
rig.gameObject.AddComponent<CharacterController>();
var avatar = Player();
// Owner 1 equals LocalClientId, so IsOwner is true for this avatar.
avatar.NetworkObject.ChangeOwnership(1);
var gun = Gun(Prefab<ProjectileBullet>("Bullet"));
var muzzle = Node(gun.transform, 0, 0, 0.3f);
Host.Set(gun, "muzzle", muzzle);
// The muzzle was made as a child at local (0, 0, 0.3), so it turns with the gun. The 45-degree yaw
// puts it at about (0.21, 1, 1.21).
gun.transform.SetPositionAndRotation(new Vector3(0, 1, 1), Quaternion.LookRotation(new Vector3(1, 0, 1)));
var grab = gun.GetComponent<XRGrabInteractable>();

// Facing -z is a 180-degree yaw, so the head lands at (2, 1.7, 3) and the right hand at (1.7, 1.2,
// 2.7).
rig.root.SetPositionAndRotation(new Vector3(2, 0, 3), Quaternion.LookRotation(new Vector3(0, 0, -1)));
for (int i = 0; i < 30; i++) Host.Frame();
WriteLine($"1. head {avatar.head.position} (rig {rig.head.position}), hand {avatar.rightHand.position} (rig {rig.rightHand.position}), " +
          $"body to head {Vector3.Distance(avatar.body.position, rig.head.position):F3} m after 30 frames");
XRInteractionManager.SelectEnter(grab);
WriteLine($"2. grabbed: owner {gun.OwnerClientId}, kinematic {gun.GetComponent<Rigidbody>().isKinematic}");

// The twenty frames alternate 0.25 s and 0.05 s, 3 s in all. GrabTests puts the fire interval
// between 0.1 and 0.21 s, so only the ten pulls after 0.25 s should fire.
foreach (var wait in Enumerable.Repeat(new[] { 0.25f, 0.05f }, 10).SelectMany(w => w))   // every second pull comes too soon
{
    Host.Frame(wait);
    XRInteractionManager.Activate(grab);
}
// The inactive prefab is skipped, and objects come back in creation order, so fired[0] is the
// first shot.
var fired = Object.FindObjectsOfType<ProjectileBullet>();
WriteLine($"3. 20 pulls: {fired.Length} bullets, at {fired[0].transform.position} (muzzle {muzzle.position}), velocity {fired[0].GetComponent<Rigidbody>().linearVelocity}");

int hits = 0;
while (avatar.transform.position.x == 0) Host.Collide(fired[hits++].gameObject, avatar.GetComponent<Collider>(), Vector3.zero);
WriteLine($"4. hit {hits}: camera {rig.head.position} (spawn {GameManager.Instance.GetSpawnPoint(1).position}), player {avatar.transform.position}, " +
          $"avatar {avatar.root.position}, rig {rig.root.position}, bullets {Object.FindObjectsOfType<ProjectileBullet>().Length}");
XRInteractionManager.SelectExit(grab);
WriteLine($"5. let go: owner {gun.OwnerClientId}, kinematic {gun.GetComponent<Rigidbody>().isKinematic}");
