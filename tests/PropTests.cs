/*
 * Checks small scene props: a sign that turns toward the rig, objects that follow a moved target,
 * timed removal, one-off pushes on spawn, projectiles aimed at the camera, and the player shoving
 * loose rigid bodies. Each test builds its scene in a Start builder, steps the engine, then
 * compares positions, velocities, health, or what GameObject.Find still returns.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;
using static Scene;

public class PropTests
{
    [Fact]
    public void BillboardAndFollowersKeepToTheirTargets()
    {
        // The builder closure fills these, and the asserts read them after the engine has run it.
        Rig rig = null; billboard sign = null; GameObject target = null, follower = null, chaser = null;
        Start(() =>
        {
            rig = new Rig();
            // Raised to y 5, the camera sits 5.7 above the sign, so a zero pitch at the end shows
            // the sign stays upright rather than tilting toward it.
            rig.player.transform.position = new Vector3(0, 5, 0);
            sign = Go("Sign", position: new Vector3(0, 0, 10)).Add<billboard>();
            target = Go("Target", position: new Vector3(1, 0, 0));
            follower = Go("Blood", position: new Vector3(1, 2, 0));
            // Starts 2 above the target, and the test expects that offset kept: with the target at
            // (5, 1, 5), the follower ends at (5, 3, 5).
            follower.Add<followObject>(f => f.follow = target.transform);
            chaser = Go("Chaser");
            // Starts at the origin and is expected to end at (5, 8.5, 5), which is 7.5 above the
            // target, matching FollowTarget's default offset of (0, 7.5, 0).
            chaser.Add<FollowTarget>(f => f.target = target.transform);
        });
        // The first step runs the components' start-up with the target still at (1, 0, 0), and
        // only then is the target moved.
        Engine.Step();
        target.transform.position = new Vector3(5, 1, 5);
        Engine.Step();
        // The rig lies along -z from the sign, hence a yaw of 180.
        Assert.Equal(180f, sign.transform.eulerAngles.y, 2);
        Assert.Equal(0f, sign.transform.eulerAngles.x, 2);
        Assert.Equal(new Vector3(5, 3, 5), follower.transform.position);
        Assert.Equal(new Vector3(5, 8.5f, 5), chaser.transform.position);
    }

    [Fact]
    public void TimedDestroyAndInitialPushes()
    {
        Rigidbody up = null, back = null;
        Start(() =>
        {
            // The effect is removed after 0.5 s: it is still found after one step plus 0.35 s, and
            // gone after 0.2 s more.
            Go("Effect").Add<destroyOnTimer>(d => d.timeTo = 0.5f);
            up = Go("Pickup").Add<Rigidbody>(r => r.useGravity = false);
            up.gameObject.Add<InitialAddForce>(f => f.Force = 150);
            back = Go("Shell").Add<Rigidbody>(r => { r.useGravity = false; r.mass = 2; });
            back.gameObject.Add<InitialAddForceBackwards>(f => f.Force = 100);
        });
        Engine.Step();
        // 150 on mass 1 gives 3 up, and 100 on mass 2 gives 1 back along -z; each matches Force ×
        // 0.02 ÷ mass.
        Assert.Equal(new Vector3(0, 3, 0), up.velocity);
        Assert.Equal(new Vector3(0, 0, -1), back.velocity);
        Engine.Run(0.35f);
        Assert.NotNull(GameObject.Find("Effect"));
        Engine.Run(0.2f);
        Assert.Null(GameObject.Find("Effect"));
    }

    [Fact]
    public void ProjectileFliesAtTheCameraAndHurtsEnemiesOrLeavesAnImpact()
    {
        Rig rig = null; enemyHP enemy = null; GameObject projectile = null;
        Start(() =>
        {
            rig = new Rig();
            var root = Go("Enemy", position: new Vector3(0, 0, 5));
            enemy = root.Add<enemyHP>();
            // This box is the one the first projectile should strike, and it is parented to the
            // root that holds enemyHP.
            Rig.Box("Body", new Vector3(0, 1.6f, 5), Vector3.one, "EnemyColliderAlive").transform.SetParent(root.transform);
            Rig.Box("Wall", new Vector3(1.5f, 1.6f, 5), Vector3.one);
            projectile = Engine.Prefab("Projectile");
            projectile.Add<Rigidbody>(r => r.useGravity = false);
            projectile.Add<BoxCollider>(b => b.size = new Vector3(0.2f, 0.2f, 0.2f));
            projectile.Add<Projectileatplayer>(p => { p.moveSpeed = 10; p.impact = Engine.Prefab("Impact"); p.blood = Engine.Prefab("Blood"); });
        });
        // The camera is at (0, 1.6, 0), so this projectile flies straight along -z and meets the
        // Body box at z 5 within the 1 s run.
        Object.Instantiate(projectile, new Vector3(0, 1.6f, 10), Quaternion.identity);
        Engine.Run(1);
        // One hit leaves 25 hp, spawns a Blood clone and uses up the projectile.
        Assert.Equal(25f, enemy.hp);
        Assert.NotNull(GameObject.Find("Blood(Clone)"));
        Assert.Null(GameObject.Find("Projectile(Clone)"));

        // Aimed from x 3 toward the camera at x 0, the path crosses z 5 at x 1.5, where the Wall
        // stands, so the enemy is missed.
        Object.Instantiate(projectile, new Vector3(3, 1.6f, 10), Quaternion.identity);
        Engine.Run(1);
        Assert.NotNull(GameObject.Find("Impact(Clone)"));
        Assert.Equal(25f, enemy.hp);
    }

    [Fact]
    public void WalkingIntoALooseBodyPushesIt()
    {
        Rig rig = null; Rigidbody crate = null, fixedCrate = null;
        Start(() =>
        {
            rig = new Rig();
            rig.player.Add<rigidbodyCollision>(r => r.controller = rig.move);
            crate = Rig.Box("Crate", new Vector3(0, 0.5f, 2), Vector3.one).gameObject.Add<Rigidbody>();
            fixedCrate = Rig.Box("Fixed", new Vector3(-3, 0.5f, 2), Vector3.one).gameObject.Add<Rigidbody>(r => r.isKinematic = true);
        });
        // W stays held through both runs, so after being moved the player also walks into the
        // kinematic crate.
        Engine.Hold(KeyCode.W);
        Engine.Run(0.5f);
        // The crate at z 2, just ahead of the player, is expected to move off at 4 along z.
        Assert.Equal(4f, crate.velocity.z, 2);
        Assert.True(crate.transform.position.z > 2.1f);
        rig.player.transform.position = new Vector3(-3, 0.9f, 0);
        Engine.Run(0.5f);
        // The kinematic crate is expected to gain no velocity from the push.
        Assert.Equal(Vector3.zero, fixedCrate.velocity);
    }
}
