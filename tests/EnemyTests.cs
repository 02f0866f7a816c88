/*
 * Builds one melee enemy with health, ragdoll and bullet-alert parts near a Rig player. It drives
 * the enemy through simulated time to check idle, chase, attack, stagger, hearing and death. Build
 * keeps its parts in fields so that each test can read the agent, animator and hit trigger. The
 * last two tests start two scenes and check the switch to the second, plus the stats saved when a
 * boss fight ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using static Scene;

public class EnemyTests
{
    /// <summary>
    /// The enemy's sight mask: bit 0 for layer 0 plus the bit of the player's layer.
    /// </summary>
    const int Sight = 1 | 1 << Rig.PlayerLayer;
    Rig rig;
    EnemyControllerMelee enemy;
    enemyHP hp;
    NavMeshAgent agent;
    Animator anim;
    GameObject hitTrigger;

    // A melee enemy at z = 10 facing -z, toward a player standing at the origin.
    void Build(float playerZ)
    {
        // playerZ places the player: at 20 it stands behind the enemy, at 0 or 14 as each test
        // needs.
        rig = new Rig(0, playerZ);
        var root = Go("Enemy", position: new Vector3(0, 0, 10));
        root.transform.rotation = Quaternion.Euler(0, 180, 0);
        root.Add<BoxCollider>(b => { b.center = new Vector3(0, 1, 0); b.size = new Vector3(1, 2, 1); b.tag = "Enemy"; });
        anim = Go("Model", root.transform).Add<Animator>();
        var eye = Go("Eye", root.transform, new Vector3(0, 1.6f, 0));
        hitTrigger = Go("HitTrigger", root.transform);
        // The health and controller components get the same tagged scream prefab and use the eye
        // as its spawn point.
        var scream = Engine.Prefab("Scream");
        scream.tag = "screamSoundTrigger";
        agent = root.Add<NavMeshAgent>(a => a.speed = 4);
        root.Add<AudioSource>();
        hp = root.Add<enemyHP>(h =>
        {
            h.hp = 50; h.capsuleCollider = root.Add<CapsuleCollider>(); h.Whispers = false; h.crouchHitTrigger = Go("CrouchHit", root.transform);
            h.screamTrigger = scream; h.screamPoint = eye.transform;
        });
        root.Add<activeRagdoll>();
        enemy = root.Add<EnemyControllerMelee>(e =>
        {
            e.screamTrigger = scream; e.screamPoint = eye.transform; e.eyePoint = eye.transform; e.fovMask = Sight;
            e.attackSFX = root.Sound(); e.hitTrigger = hitTrigger; e.hitTriggerCrouch = Go("HitCrouch", root.transform); e.hitReactLength = 0.5f;
        });
        // A 6 x 2 x 6 trigger around the enemy carries alertEnemyToBullet and, as a child, moves
        // with it.
        var alert = Rig.Box("Alert", new Vector3(0, 1, 10), new Vector3(6, 2, 6), "Enemy", trigger: true).gameObject;
        alert.transform.SetParent(root.transform);
        alert.Add<alertEnemyToBullet>();
    }

    [Fact]
    public void IdleUntilThePlayerIsInViewThenChasesAndAttacks()
    {
        Start(() => Build(20));
        // With the player at z = 20 behind it, the enemy is still idle after 0.5 s with its agent
        // stopped.
        Engine.Run(0.5f);
        Assert.Equal(EnemyControllerMelee.EnemyStates.idle, enemy.state);
        Assert.True(agent.isStopped);

        // The player moves in front, but a wall at z = 5 stands between them, so the enemy stays
        // idle. Removing the wall starts the chase within 0.1 s and spawns a scream.
        var wall = Rig.Box("Wall", new Vector3(0, 1, 5), new Vector3(4, 4, 0.5f));
        rig.player.transform.position = new Vector3(0, 0.9f, 0);
        Engine.Run(0.5f);
        Assert.Equal(EnemyControllerMelee.EnemyStates.idle, enemy.state);

        Object.Destroy(wall.gameObject);
        Engine.Run(0.1f);
        Assert.Equal(EnemyControllerMelee.EnemyStates.chase, enemy.state);
        Assert.NotNull(GameObject.Find("Scream(Clone)"));
        Engine.Run(0.5f);
        Assert.True(enemy.transform.position.z < 9);
        Assert.True(anim.GetBool("isRunning"));

        // By about 2.1 s the enemy has closed to z < 5.1 and attacked once. There is no second
        // attack 1 s later but there is one 0.4 s after that, so attacks are spaced between 1 and
        // 1.4 s apart.
        Engine.Run(1.5f);
        Assert.True(enemy.transform.position.z < 5.1f);
        Assert.Equal(1, anim.TriggerCount("Attack"));
        Assert.Equal(1, enemy.attackSFX.plays);
        Engine.Run(1);
        Assert.Equal(1, anim.TriggerCount("Attack"));
        Engine.Run(0.4f);
        Assert.Equal(2, anim.TriggerCount("Attack"));

        // A dead player sends the enemy back to idle on the next step.
        playerHealth.playerIsDead = true;
        Engine.Step();
        Assert.Equal(EnemyControllerMelee.EnemyStates.idle, enemy.state);
    }

    [Fact]
    public void StaggerHoldsItThenItChasesAgain()
    {
        Start(() => Build(0));
        Engine.Run(0.2f);
        // Stagger stops the agent and hides the hit trigger. With hitReactLength 0.5, the enemy
        // holds its z for 0.4 s and is chasing again by 0.6 s.
        enemy.stagger();
        Engine.Step();
        Assert.Equal(EnemyControllerMelee.EnemyStates.stagger, enemy.state);
        Assert.True(agent.isStopped);
        Assert.False(hitTrigger.activeSelf);
        float z = enemy.transform.position.z;
        Engine.Run(0.4f);
        Assert.Equal(z, enemy.transform.position.z);
        Engine.Run(0.2f);
        Assert.Equal(EnemyControllerMelee.EnemyStates.chase, enemy.state);
        // A stagger right after recovery is ignored, while one about 3 s after the first is taken
        // again.
        enemy.stagger();
        Assert.Equal(EnemyControllerMelee.EnemyStates.chase, enemy.state);
        Engine.Run(2.5f);
        enemy.stagger();
        Assert.Equal(EnemyControllerMelee.EnemyStates.stagger, enemy.state);
    }

    [Fact]
    public void AGunshotNearbyMakesItTurnToThePlayer()
    {
        Start(() => Build(14));
        Engine.Run(0.2f);
        Assert.Equal(180f, enemy.transform.eulerAngles.y, 1);
        // A gunshot trigger at z = 11 sits just behind the enemy. Within 0.5 s the enemy turns to
        // a yaw near 0, toward the player at z = 14, and widens its view radius to 40. The cosine
        // check accepts 0 and 360 alike.
        Rig.Box("Shot", new Vector3(0, 1, 11), Vector3.one, "gunSoundTrigger", trigger: true);
        Engine.Run(0.5f);
        Assert.Equal(1f, Mathf.Cos(enemy.transform.eulerAngles.y * Mathf.Deg2Rad), 2);
        Assert.Equal(40f, enemy.fovRadius);
    }

    [Fact]
    public void DyingOnceTurnsItIntoAPushedRagdollAndMovesOn()
    {
        Rigidbody chest = null; GameObject weapon = null, fade = null; enemyCount count = null;
        // Level1 holds the scene under test, and Level2 only marks that the load happened.
        Start(("Level1", () =>
        {
            Build(0);
            var bone = Rig.Box("Chest", new Vector3(0, 1.2f, 10), new Vector3(0.3f, 0.3f, 0.3f), "corpseChest");
            bone.transform.SetParent(enemy.transform);
            chest = bone.gameObject.Add<Rigidbody>(r => r.useGravity = false);
            weapon = Go("Axe", enemy.transform);
            fade = Go("Fade", active: false);
            hp.dropWeapon = true; hp.enemyWeaponObj = weapon; hp.weaponDropObj = Engine.Prefab("AxePickup"); hp.dropPoint = weapon.transform;
            hp.nextLevelOnDeath = true; hp.fadeOut = fade; hp.waitTime = 1;
            count = Go("EnemyCount").Add<enemyCount>(c => { c.count = 2; c.fadeOut = fade; });
            rig.manager.enemyCountScript = count;
            rig.manager.npcCountScript = Go("NpcCount").Add<npcCount>(n => { n.ambiance = n.gameObject.Sound(100); n.ambianceVolume = 1; });
        }), ("Level2", () => Go("Next")));
        Engine.Run(0.2f);
        // While the enemy is alive, the tagged chest bone is kinematic.
        Assert.True(chest.isKinematic);
        // 50 hp minus 30 leaves 20, and the third hit of 30 kills it.
        hp.dealDamage(30, hitTrigger);
        Assert.Equal(20f, hp.hp);
        Assert.False(hp.dead);
        hp.dealDamage(30, hitTrigger);
        hp.dealDamage(30, hitTrigger);
        Assert.True(hp.dead);
        // Death turns off the controller, agent and capsule. It frees the chest with a velocity of
        // (0, -1, 10) and lowers the enemy count from 2 to 1.
        Assert.False(enemy.enabled || agent.enabled || hp.capsuleCollider.enabled);
        Assert.False(chest.isKinematic);
        Assert.Equal(10f, chest.velocity.z, 2);
        Assert.Equal(-1f, chest.velocity.y, 2);
        Assert.Equal(1f, count.count);
        // One step later the axe is replaced by a spawned pickup. The scream clone present then is
        // gone 0.5 s later.
        Engine.Step();
        Assert.Null(GameObject.Find("Axe"));
        Assert.NotNull(GameObject.Find("AxePickup(Clone)"));
        Assert.NotNull(GameObject.Find("Scream(Clone)"));
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("Scream(Clone)"));
        Engine.Run(0.6f);
        // The fade shows about 1.1 s after death, yet the scene stays Level1 until about 2.9 s and
        // switches to Level2 by about 3.2 s.
        Assert.True(fade.activeSelf);
        Engine.Run(1.8f);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Engine.Run(0.3f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AtZeroEnemiesDialoguesOpenMusicCrossFadesAndABossFightMovesOn()
    {
        enemyCount count = null; Dialogue talk = null; AudioSource outSrc = null, inSrc = null;
        Start(("Boss", () =>
        {
            Manager(Go("Player"));
            talk = Go("Talker", active: false).Add<Dialogue>(d => d.canTalk = false);
            outSrc = Go("Out").Sound(); inSrc = Go("In").Sound();
            inSrc.volume = 0;
            count = Go("EnemyCount").Add<enemyCount>(c =>
            {
                c.count = 1; c.activateDialogueOnZero = true; c.dialogueScripts = new[] { talk }; c.isBossFight = true; c.fadeOut = Go("Fade", active: false);
                c.fadeAudio = true; c.fadeOutSource = outSrc; c.sourceVol1 = 0; c.sourceFadeTime1 = 1; c.fadeInSource = inSrc; c.sourceVol2 = 1; c.sourceFadeTime2 = 1;
            });
        }), ("After", () => Go("After")));
        // These static stats are set before the count hits zero so that the values saved on
        // leaving the scene can be checked against them.
        hpText.hpValue = 70; shotgunScript.LoadedAmmo = 2; shotgunScript.AmmoCount = 9;
        Engine.Run(0.5f);
        Assert.False(talk.canTalk);
        // Dropping the count to 0 lets the dialogue talk within 0.5 s and starts both 1 s fades.
        // They are halfway, at 0.5, after 0.5 s and done by 1.1 s.
        count.count = 0;
        Engine.Run(0.5f);
        Assert.True(talk.canTalk);
        Assert.Equal(0.5f, outSrc.volume, 1);
        Assert.Equal(0.5f, inSrc.volume, 1);
        Engine.Run(0.6f);
        Assert.Equal(0f, outSrc.volume);
        Assert.Equal(1f, inSrc.volume);
        // The boss fight then loads the next scene by 1.6 s and copies hp 70, loaded ammo 2 and
        // stored ammo 9 into saveLoadStats.
        Engine.Run(0.5f);
        Assert.Equal("After", SceneManager.GetActiveScene().name);
        Assert.Equal(70f, saveLoadStats.HPCount);
        Assert.Equal(2, saveLoadStats.loadedAmmoCount);
        Assert.Equal(9, saveLoadStats.storedAmmoCount);
    }
}
