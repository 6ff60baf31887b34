/*
 * Tests spawn-point choice, avatar following and respawning on the stub engine, building rigs and
 * players with Stage. ProbeController takes the place of the rig's CharacterController and records
 * every write to enabled together with the rig's position at that moment. From that record the
 * respawn test can see the controller switched off, the rig moved, then the controller switched
 * back on. The last test counts the log lines that start with Error.
 */
using System.Collections.Generic;
using Unity.XR.CoreUtils;
using UnityEngine;
using Xunit;
using static Stage;

public class PlayerTests : Scene
{
    class ProbeController : CharacterController
    {
        public readonly List<(bool, Vector3)> changes = new();
        /// <summary>
        /// The setter only records and never stores, and the getter still comes from Collider.
        /// </summary>
        public override bool enabled { set => changes.Add((value, transform.position)); }
    }

    [Fact]
    public void SpawnPointsGoRoundRobinByClientIdAndFallBackToTheManager()
    {
        var manager = Make<GameManager>();
        // With no points set, the manager's own transform is the fallback.
        Assert.Same(manager.transform, GameManager.Instance.GetSpawnPoint(5));
        var points = new[] { Node(null), Node(null), Node(null) };
        Host.Set(manager, "spawnPoints", points);
        // Client 5 over three points gives index 5 mod 3 = 2.
        Assert.Same(points[2], GameManager.Instance.GetSpawnPoint(5));
    }

    [Fact]
    public void OwnedAvatarFollowsTheRigAndItsBodyEasesTowardTheHead()
    {
        var (rig, mine, other) = (Rig(), Player(), Player());
        // other is owned by client 1 while mine keeps its default owner. Only mine is expected to
        // follow the rig, and other's head is expected to stay at the origin.
        other.NetworkObject.ChangeOwnership(1);
        rig.root.SetPositionAndRotation(new Vector3(4, 0, 2), Quaternion.LookRotation(new Vector3(1, 0, 0)));
        Host.Frame();
        foreach (var (a, r) in new[] { (mine.root, rig.root), (mine.head, rig.head), (mine.leftHand, rig.leftHand), (mine.rightHand, rig.rightHand) })
            Assert.Equal((0, 0), (Off(r.position, a.position), Off(r.forward, a.forward)));
        // The body rides with the avatar root to (4, 0, 2), 1.7 m under the head, so being under
        // 1.69 m means it has started to ease toward the head.
        Assert.InRange(Off(mine.body.position, rig.head.position), 0.1f, 1.69f);
        for (int i = 0; i < 50; i++) Host.Frame();
        Assert.Equal((0, Vector3.zero), (Off(mine.body.position, rig.head.position), other.head.position));
    }

    [Fact]
    public void LethalDamageResetsHealthAndTeleportsTheOwnerToItsSpawnPoint()
    {
        var rig = Rig();
        rig.gameObject.AddComponent<XROrigin>().Camera = rig.head.gameObject.AddComponent<Camera>();
        var controller = rig.gameObject.AddComponent<ProbeController>();
        var spawn = Node(null, 5);
        spawn.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
        Host.Set(Make<GameManager>(), "spawnPoints", new[] { spawn });
        var avatar = Player();
        var health = avatar.GetComponent<TargetHealth>();
        // maxHp changes after Spawn, so it applies from the next reset onward.
        health.maxHp = 30;
        Host.Frame();

        health.ApplyDamageServerRpc(90);
        Assert.Equal(10, Hp(health));
        health.ApplyDamageServerRpc(15);
        // 90 damage leaves 10, and 15 more is lethal. That resets the value to the new maxHp of 30
        // and puts the head on the spawn point with the root facing along the spawn's forward.
        Assert.Equal((30, 0, 0), (Hp(health), Off(spawn.position, rig.head.position), Off(spawn.forward, rig.root.forward)));
        Assert.Equal((0, 0), (Off(rig.root.position, avatar.transform.position), Off(rig.root.position, avatar.root.position)));
        // The controller is switched off while the rig is still at the origin and back on once it
        // stands at the spawn.
        Assert.Equal(new[] { (false, Vector3.zero), (true, rig.root.position) }, controller.changes);

        Net.IsServer = false;
        health.ApplyDamageServerRpc(30);
        Net.IsServer = true;
        avatar.NetworkObject.ChangeOwnership(2);
        health.ApplyDamageServerRpc(30);
        // Lethal damage on a non-server, then on a player owned by client 2, adds no controller
        // changes.
        Assert.Equal(2, controller.changes.Count);
    }

    [Fact]
    public void RespawnStartLogsWhatTheRigIsMissing()
    {
        RecordLogs();
        Spawned<PlayerRespawnSimple>();
        Host.Frame();
        var rig = Rig();
        Spawned<PlayerRespawnSimple>();
        // Earlier instances have already started, so each Frame runs Start only for the newly
        // spawned one as the rig goes from absent to complete.
        Host.Frame();
        rig.gameObject.AddComponent<XROrigin>();
        rig.gameObject.AddComponent<CharacterController>();
        Spawned<PlayerRespawnSimple>();
        Host.Frame();
        Assert.Equal(3, logs.FindAll(l => l.StartsWith("Error")).Count);
    }
}
