/*
 * Tests grabbing by playing hands through the stub XRInteractionManager. As sets the local client
 * id before each hand action, so the same object can be grabbed, released or pulled as different
 * clients, and it returns the owner id and kinematic flag for a single assertion. The id stays set
 * after the call. Shots counts active Colliders, which are the fired copies of a prefab that has
 * only a Collider, a Rigidbody and a NetworkObject.
 */
using System;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;
using Xunit;

public class GrabTests : Scene
{
    static (ulong, bool) As(ulong client, Action<XRGrabInteractable> hand, Component c)
    {
        Net.LocalClientId = client;
        hand(c.GetComponent<XRGrabInteractable>());
        return (c.GetComponent<NetworkObject>().OwnerClientId, c.GetComponent<Rigidbody>().isKinematic);
    }

    static readonly Action<XRGrabInteractable> Grab = XRInteractionManager.SelectEnter, Release = XRInteractionManager.SelectExit,
                                               Pull = XRInteractionManager.Activate;

    [Fact]
    public void GrabLogicHandsOwnershipToTheHolderOnly()
    {
        var logic = Spawned<NetcodeGrabLogic>();
        Assert.Equal((1UL, true), As(1, Grab, logic));
        // Client 2 releasing what client 1 holds changes nothing; only client 1's release hands it
        // back to server id 0.
        Assert.Equal((1UL, true), As(2, Release, logic));
        Assert.Equal((0UL, false), As(1, Release, logic));
        logic.NetworkObject.Despawn(false);
        // After Despawn(false) the object still exists, but a grab no longer takes ownership.
        Assert.Equal((0UL, false), As(1, Grab, logic));
        Net.IsClient = false;
        Assert.Equal((0UL, false), As(1, Grab, Spawned<NetcodeGrabLogic>()));
    }

    [Fact]
    public void ServerGrabInteractableOwnsOnGrabAndKeepsItsEvents()
    {
        var grab = Make<NetworkServerGrabInteractable>();
        int grabs = 0;
        grab.selectEntered.AddListener(_ => grabs++);
        Assert.Equal((2UL, true), As(2, Grab, grab));
        Assert.Equal((0UL, false), As(2, Release, grab));
        // The test's own listener still fires once, so the interactable's handling keeps the
        // selectEntered event working.
        Assert.Equal(1, grabs);
    }

    static int Shots() => UnityEngine.Object.FindObjectsOfType<Collider>().Length;

    [Fact]
    public void GunFiresFromTheMuzzleWhileHeldByItsOwnerAtItsFireRate()
    {
        var gun = Stage.Gun(Stage.Prefab<Collider>("bullet"));
        gun.transform.SetPositionAndRotation(new Vector3(1, 2, 3), Quaternion.LookRotation(new Vector3(0, 1, 1)));
        Assert.False(gun.GetComponent<XRGrabInteractable>().throwOnDetach);
        As(0, Pull, gun);
        Assert.Equal(0, Shots());
        Assert.Equal((1UL, true), As(1, Grab, gun));
        As(1, Pull, gun);
        // Index 1 is the shot: in creation order the gun's NetworkObject comes first, and the
        // inactive prefab is skipped.
        var shot = UnityEngine.Object.FindObjectsOfType<NetworkObject>()[1];
        var forward = gun.transform.forward;
        // The shot's position, forward and velocity are checked against the gun's position and
        // forward, and against forward * 120.
        Assert.Equal((true, 0, 0, 0), (shot.IsSpawned, Off(shot.transform.position, gun.transform.position),
                                       Off(shot.transform.forward, forward), Off(shot.GetComponent<Rigidbody>().linearVelocity, forward * 120)));

        Host.Frame(0.1f);
        // A pull 0.1 s after the last shot is too soon; after a further 0.11 s, only the holder,
        // client 1, fires.
        As(1, Pull, gun);
        Assert.Equal(1, Shots());
        Host.Frame(0.11f);
        As(3, Pull, gun);
        Assert.Equal(1, Shots());
        As(1, Pull, gun);
        Assert.Equal(2, Shots());
        Host.Frame(1);
        Host.Set(gun, "bulletPrefab", null);
        // With no prefab this pull must not throw, since Activate calls the listeners directly and
        // an exception would fail the test.
        As(1, Pull, gun);
        Assert.Equal((1UL, true), As(2, Release, gun));
        Assert.Equal((0UL, false), As(1, Release, gun));
    }
}
