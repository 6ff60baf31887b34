using UnityEngine;
using Xunit;

public class PlayerTests : Scene
{
    [Fact]
    public void SpawnPointsGoRoundRobinByClientIdAndFallBackToTheManager()
    {
        var manager = Make<GameManager>("GameManager");
        Assert.Same(manager.transform, GameManager.Instance.GetSpawnPoint(5));

        var points = new[] { new GameObject("a").transform, new GameObject("b").transform, new GameObject("c").transform };
        Host.Set(manager, "spawnPoints", points);
        Assert.Same(points[2], GameManager.Instance.GetSpawnPoint(5));
        Assert.Same(points[0], GameManager.Instance.GetSpawnPoint(3));
    }
}
