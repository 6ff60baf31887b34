/*
 * Tests the bullet and hit-effect scripts on the stub engine by driving bare objects with
 * Host.Collide and Host.Frame. The assertions cover speed, spin, whether objects are Gone, and
 * values on targets. Every bullet starts at (0, 0, 100), so the speeds 35, 20 and 4 are read
 * against 100. Time moves only in explicit Frame steps, so each lifetime is checked just below and
 * just above its limit.
 */
using Unity.Netcode;
using UnityEngine;
using Xunit;

public class BulletTests : Scene
{
    static T Bullet<T>() where T : Component
    {
        var bullet = Spawned<T>(typeof(Rigidbody));
        // The chained assignment gives the velocity and the spin the same (0, 0, 100).
        bullet.GetComponent<Rigidbody>().linearVelocity = bullet.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 100);
        return bullet;
    }

    [Fact]
    public void ProjectileDamagesATargetOrSlowsDownAndLivesItsLifeTime()
    {
        var target = Make<TargetHealth>().gameObject.AddComponent<Collider>();
        // old is never hit; it is there only for its lifetime check.
        var (bullet, old) = (Bullet<ProjectileBullet>(), Bullet<ProjectileBullet>());
        Host.Collide(bullet.gameObject, Make<Collider>(), default);
        // A hit on a plain collider is expected to leave 35 of 100 in both speed and spin, and to
        // keep the bullet.
        Assert.Equal((35f, 35f), (Speed(bullet), bullet.GetComponent<Rigidbody>().angularVelocity.z));
        Host.Frame(4.9f);
        Host.Collide(bullet.gameObject, target, default);
        // At 4.9 s the hit on the target removes the bullet at once, while old, still under its
        // lifetime, stays.
        Assert.Equal((90, true, false), (Hp(target), Gone(bullet), Gone(old)));
        Host.Frame(0.2f);
        Assert.True(Gone(old));
    }

    [Fact]
    public void ServerBulletSlowsOnEveryHitAndEndsOnAPlayerWithAnEffect()
    {
        var limb = Make<Collider>();
        // Only the limb's parent carries the Player tag; the hit itself is on the untagged child.
        limb.transform.parent = new GameObject("Player") { tag = "Player" }.transform;
        var (bullet, plain, timed) = (Bullet<ServerBullet>(), Bullet<ServerBullet>(), Bullet<ServerBullet>());
        Host.Set(bullet, "hitEffectPrefab", Stage.Prefab<DeleteFX>("fx"));
        Host.Collide(bullet.gameObject, Make<Collider>(), default);
        Assert.Equal((20f, false), (Speed(bullet), Gone(bullet)));
        // Each hit keeps a fifth, 100 to 20 to 4, and the Player hit ends the bullet with an
        // effect at the contact point (1, 2, 3).
        Host.Collide(bullet.gameObject, limb, new Vector3(1, 2, 3));
        Host.Collide(plain.gameObject, limb, default);
        // plain has no effect prefab, so its Player hit adds no clone and exactly one fx(Clone)
        // exists.
        var fx = Assert.Single(Object.FindObjectsOfType<NetworkObject>(), n => n.name == "fx(Clone)");
        Assert.Equal((4f, true, true, true, new Vector3(1, 2, 3)), (Speed(bullet), Gone(bullet), Gone(plain), fx.IsSpawned, fx.transform.position));
        Host.Frame(4.9f);
        Assert.False(Gone(timed));
        Host.Frame(0.2f);
        Assert.True(Gone(timed));
    }

    [Fact]
    public void HitEffectsGoAwayAfterTheirLifeTimeOrParticles()
    {
        var (timed, particles) = (Spawned<DeleteFX>(), Spawned<AutoDespawn>(typeof(ParticleSystem)));
        Host.Frame(1.9f);
        Assert.False(Gone(timed));
        // DeleteFX ends somewhere between 1.9 s and 4.9 s. AutoDespawn outlives 4.9 s and is gone
        // by 5.1 s, in step with the stub ParticleSystem's 5 s duration.
        Host.Frame(3);
        Assert.Equal((true, false), (Gone(timed), Gone(particles)));
        Host.Frame(0.2f);
        Assert.True(Gone(particles));
    }

    [Fact]
    public void OnAClientThatIsNotTheServerBulletsAndEffectsDoNothing()
    {
        Net.IsServer = false;
        var target = Make<TargetHealth>().gameObject.AddComponent<Collider>();
        target.gameObject.tag = "Player";
        var bullets = new Component[] { Bullet<ProjectileBullet>(), Bullet<ServerBullet>(), Spawned<DeleteFX>(), Spawned<AutoDespawn>(typeof(ParticleSystem)) };
        foreach (var b in bullets) Host.Collide(b.gameObject, target, default);
        // Six seconds is past every lifetime above, so nothing being gone shows that no timer or
        // hit took effect.
        Host.Frame(6);
        Assert.Equal((100, 100f, 100f), (Hp(target), Speed(bullets[0]), Speed(bullets[1])));
        Assert.DoesNotContain(bullets, Gone);
    }
}
