using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time, each on an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Scene
{
    protected Scene() => Host.Reset();

    protected static T Make<T>(string name = "obj") where T : Component => new GameObject(name).AddComponent<T>();
}
