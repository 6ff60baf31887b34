/*
 * Base class for the engine tests: each test starts by calling Host.Reset, then builds plain or
 * network-spawned game objects and reads their state through rounded or reflected helpers. Calling
 * RecordLogs points Unity's logger at the test instance, so messages and exceptions collect in
 * logs as short strings for exact comparison.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using Xunit;

// The tests share the engine's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene : ILogHandler
{
    protected readonly List<string> logs = new();
    protected Scene() => Host.Reset();
    protected static NetworkManager Net => NetworkManager.Singleton;
    protected static T Make<T>() where T : Component => new GameObject("obj").AddComponent<T>();

    protected static T Spawned<T>(params Type[] before) where T : Component
    {
        // Types in before are added ahead of T, and a NetworkObject one of them adds is reused
        // rather than duplicated before Spawn.
        var go = new GameObject("obj");
        foreach (var t in before) go.AddComponent(t);
        var script = go.AddComponent<T>();
        (go.GetComponent<NetworkObject>() ?? go.AddComponent<NetworkObject>()).Spawn();
        return script;
    }

    /// <summary>
    /// Unity's bool conversion is false once the object is destroyed.
    /// </summary>
    protected static bool Gone(Component c) => !c.gameObject;
    /// <summary>
    /// Rounding to three places absorbs float drift, so 4.99996 reads as 5.
    /// </summary>
    protected static float Speed(Component c) => MathF.Round(c.GetComponent<Rigidbody>().linearVelocity.z, 3);
    protected static float Off(Vector3 a, Vector3 b) => MathF.Round(Vector3.Distance(a, b), 2);
    /// <summary>
    /// Reads the private hp network variable by reflection.
    /// </summary>
    protected static int Hp(Component c) =>
        ((NetworkVariable<int>)typeof(TargetHealth).GetField("hp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c.GetComponent<TargetHealth>())).Value;

    protected void RecordLogs() => Debug.unityLogger.logHandler = this;
    public void LogFormat(LogType type, UnityEngine.Object context, string format, params object[] args) => logs.Add(type + " " + args[0]);
    public void LogException(Exception e, UnityEngine.Object context) => logs.Add($"Exception {e.GetType().Name}: {e.Message}");
}
