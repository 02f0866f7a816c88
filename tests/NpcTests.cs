/*
 * Tests NPC behaviour on bodies built by Body. It covers the villager npc seeing, fleeing,
 * screaming and hiding, its patrol and its reactions to sound, screams and shots. It also covers
 * animalAi fleeing to a den, dogController following, patting and running off, and npcFollow and
 * npcGoToLocation. Level builds a rig at a chosen z and an npcCount with dynamic music, whose
 * ambiance and chase tracks swap when an alert is raised. Sight is the field-of-view mask handed
 * to every npc and animal.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Scene;

public class NpcTests
{
    /// <summary>
    /// Bit 0 is the default layer; shifting 1 by Rig.PlayerLayer adds the player's layer.
    /// </summary>
    const int Sight = 1 | 1 << Rig.PlayerLayer;
    Rig rig;
    npcCount count;

    // A body on the ground at (x, 0, z) facing -z, with an agent, an eye and an animated model.
    static GameObject Body(string name, float x, float z, out Transform eye)
    {
        var root = Go(name, position: new Vector3(x, 0, z));
        // A yaw of 180 turns the body's forward vector to -z, so a body at positive z looks back
        // toward the origin.
        root.transform.rotation = Quaternion.Euler(0, 180, 0);
        root.Add<BoxCollider>(b => { b.center = new Vector3(0, 1, 0); b.size = new Vector3(1, 2, 1); b.tag = "Enemy"; });
        root.Add<NavMeshAgent>();
        root.Sound();
        Go("Model", root.transform).Add<Animator>();
        eye = Go("Eye", root.transform, new Vector3(0, 1.6f, 0)).transform;
        return root;
    }

    npc Villager(float z, float fleeX, System.Action<npc> set = null)
    {
        var root = Body("Villager", 0, z, out var eye);
        var scream = Engine.Prefab("Scream");
        // enemyHP shares the npc's Scream prefab and uses the eye as its scream point.
        root.Add<enemyHP>(h => { h.capsuleCollider = root.Add<CapsuleCollider>(); h.Whispers = false; h.crouchHitTrigger = Go("CrouchHit", root.transform); h.screamTrigger = scream; h.screamPoint = eye; });
        root.Add<activeRagdoll>();
        return root.Add<npc>(n =>
        {
            n.eyePoint = eye; n.fovMask = Sight; n.screamTrigger = scream; n.screamPoint = eye; n.audioClips = new[] { AudioClip.Create("scream", 1) };
            // The only flee point is on the body's own z row at fleeX, so fleeing is a straight
            // run along x.
            n.fleePoints = new[] { Go("Flee", position: new Vector3(fleeX, 0, z)).transform };
            set?.Invoke(n);
        });
    }

    void Level(float playerZ)
    {
        rig = new Rig(0, playerZ);
        count = Go("NpcCount").Add<npcCount>(c =>
        {
            // The chase music starts silent while the ambiance plays at 1; an alert swaps the two.
            c.useDynamciMusic = true; c.ambiance = c.gameObject.Sound(100); c.ambianceVolume = 1; c.chaseMusic = c.gameObject.Sound(100); c.chaseMusic.volume = 0;
            c.endMusic = c.gameObject.Sound(); c.sting = c.gameObject.Sound(); c.npcs = new[] { c.gameObject };
        });
        rig.manager.npcCountScript = count;
    }

    [Fact]
    public void VillagerSeesThePlayerFleesScreamingAndHides()
    {
        npc v = null;
        // The player starts at z -40, out of sight. After 2.5 s it is moved to the origin, 8 in
        // front of the villager.
        Start(() => { Level(-40); v = Villager(8, 20); });
        Engine.Run(2.5f);
        rig.player.transform.position = new Vector3(0, 0.9f, 0);
        Engine.Run(0.2f);
        Assert.Equal(npc.EnemyStates.flee, v.state);
        Assert.Equal(1, v.audioSource.plays);
        Assert.Equal(v.transform, GameObject.Find("Scream(Clone)").transform.parent);
        Engine.Run(1.1f);
        // About 1.3 s after being seen, npcCount has counted one alert: the sting has played once,
        // the chase music is at 0.15 and the ambiance is silent.
        Assert.Equal(1, count.sting.plays);
        Assert.Equal(1f, count.npcAlertCount);
        Assert.Equal(0.15f, count.chaseMusic.volume, 3);
        Assert.Equal(0f, count.ambiance.volume);
        Engine.Run(6);
        // Past x = 16 on the way to its flee point at x = 20, the villager is expected to have the
        // "hiding" flag set without screaming again.
        Assert.True(v.transform.position.x > 16);
        Assert.True(v.GetComponentInChildren<Animator>().GetBool("hiding"));
        Assert.Equal(1, v.audioSource.plays);

        // Seen again at its only flee point: it stays hidden and does not scream again.
        rig.player.transform.position = new Vector3(22, 0.9f, 8);
        Engine.Run(0.5f);
        // The player is in view again, but the play count stays at 1.
        Assert.True(v.inFov);
        Assert.Equal(1, v.audioSource.plays);
        // Damage of 100 followed by HasBeenShot leaves enemyHP dead 0.5 s later.
        v.GetComponent<enemyHP>().dealDamage(100, v.gameObject);
        v.HasBeenShot();
        Engine.Run(0.5f);
        Assert.True(v.GetComponent<enemyHP>().dead);
    }

    [Fact]
    public void VillagerPatrolsBetweenPointsAndHearsSoundsAndScreams()
    {
        npc v = null; Transform pos2 = null;
        Start(() =>
        {
            Level(-20);
            // Pos1 is a trigger box tagged pos01 and Pos2 is a bare point. After 3 s the agent is
            // expected to be heading to Pos2, with a 0.5 s wait between points.
            var pos1 = Rig.Box("Pos1", new Vector3(0, 1, 14), Vector3.one, "pos01", trigger: true).transform;
            pos2 = Go("Pos2", position: new Vector3(6, 0, 14)).transform;
            v = Villager(8, 30, n => { n.Patrol = true; n.patrols4 = false; n.patrols2 = true; n.patrolPos1 = pos1; n.patrolPos2 = pos2; n.waitBetweenPos = 0.5f; });
        });
        Engine.Run(3);
        Assert.Equal(pos2.position, v.GetComponent<NavMeshAgent>().destination);
        Assert.Equal(npc.EnemyStates.patrol, v.state);
        // A scream alert switches the state to flee in one step and sets the destination to the
        // flee point (30, 0, 8).
        v.alertToScream();
        Engine.Step();
        Assert.Equal(npc.EnemyStates.flee, v.state);
        Assert.Equal(new Vector3(30, 0, 8), v.GetComponent<NavMeshAgent>().destination);

        // A second Start builds a fresh scene for the sound case.
        Start(() => { Level(-40); v = Villager(8, 30); });
        Engine.Step();
        // Hearing a sound widens fovRadius to 40. About 3 s later it is back at 10 and the state
        // is idle, because the player at z -40 is 48 away, beyond even the wider radius.
        v.alertToSound();
        Assert.Equal(40f, v.fovRadius);
        Engine.Run(3.1f);
        Assert.Equal(10f, v.fovRadius);
        Assert.Equal(npc.EnemyStates.idle, v.state);
        // A shot sends an idle villager straight to flee.
        v.HasBeenShot();
        Assert.Equal(npc.EnemyStates.flee, v.state);
    }

    [Fact]
    public void AnimalsRunToTheirFleePointRoaringOnceAndVanish()
    {
        animalAi seen = null, heard = null;
        Start(() =>
        {
            rig = new Rig();
            // Each animal gets a den 15 further along x than its own position.
            animalAi Animal(float x, float z)
            {
                var root = Body("Animal", x, z, out var eye);
                return root.Add<animalAi>(a => { a.eyePoint = eye; a.fovMask = Sight; a.clips = new[] { AudioClip.Create("roar", 1) }; a.fleePoint = Go("Den", position: new Vector3(x + 15, 0, z)).transform; });
            }
            // Both animals face -z, one at z = 8 and one at z = -8. After 0.5 s only the first
            // flees, and the second needs alertToSound.
            seen = Animal(0, 8);
            heard = Animal(0, -8);
        });
        Engine.Run(0.5f);
        Assert.Equal(animalAi.EnemyStates.flee, seen.state);
        Assert.Equal(animalAi.EnemyStates.idle, heard.state);
        heard.alertToSound();
        Engine.Run(2);
        // Each animal roars exactly once however long it runs.
        Assert.Equal(1, seen.GetComponent<AudioSource>().plays);
        Assert.Equal(1, heard.GetComponent<AudioSource>().plays);
        Assert.True(seen.gameObject.activeSelf);
        Engine.Run(2);
        // Another 2 s later both animals are inactive.
        Assert.False(seen.gameObject.activeSelf || heard.gameObject.activeSelf);
    }

    [Fact]
    public void DogFollowsAtItsPaceTakesPatsAndRunsOffFromTheTrigger()
    {
        dogController dog = null; Animator anim = null;
        Start(() =>
        {
            rig = new Rig();
            dog = Body("Dog", 0, 1, out _).Add<dogController>(d => { d.patSnd = d.gameObject.Sound(); d.patLength = 1; d.runToPosition = Go("Far", position: new Vector3(40, 0, 0)).transform; });
            anim = dog.GetComponentInChildren<Animator>();
            Rig.Box("RunTrigger", new Vector3(0, 1, -40), new Vector3(2, 2, 2), trigger: true).gameObject.Add<dogRunTrigger>(t => t.dogScript = dog);
        });
        Engine.Step();
        Assert.True(dog.isIdle);
        // A pat plays the sound and the "pat" trigger once, and blocks further pats for patLength
        // (1 s).
        dog.pat();
        Assert.False(dog.canPat);
        Assert.Equal(1, dog.patSnd.plays);
        Assert.Equal(1, anim.TriggerCount("pat"));
        Engine.Run(1.1f);
        Assert.True(dog.canPat);

        // With the player 4 away the dog walks at 3.5; at 31 away it runs at 5.
        rig.player.transform.position = new Vector3(0, 0.9f, -3);
        Engine.Step(); Engine.Step();
        Assert.True(anim.GetBool("isWalking"));
        Assert.Equal(3.5f, dog.GetComponent<NavMeshAgent>().speed);
        rig.player.transform.position = new Vector3(0, 0.9f, -30);
        Engine.Run(0.1f);
        Assert.True(anim.GetBool("isRunning"));
        Assert.Equal(5f, dog.GetComponent<NavMeshAgent>().speed);
        // Entering RunTrigger at z -40 sets runningToPlace and destroys the trigger. The dog then
        // runs toward x = 40 and is inactive within 7 s.
        rig.player.transform.position = new Vector3(0, 0.9f, -40);
        Engine.Run(0.1f);
        Assert.True(dog.runningToPlace);
        Assert.Null(GameObject.Find("RunTrigger"));
        Engine.Run(7);
        Assert.False(dog.gameObject.activeSelf);
    }

    [Fact]
    public void FollowersStopNearThePlayerAndWalkersRemoveThemselvesAtTheirGoal()
    {
        npcFollow follower = null; npcGoToLocation walker = null; GameObject after = null;
        Start(() =>
        {
            rig = new Rig();
            follower = Body("Follower", 0, 1, out _).Add<npcFollow>(f => f.followPlayer = true);
            after = Go("After", active: false);
            walker = Body("Walker", 10, 0, out _).Add<npcGoToLocation>(g => { g.goTo = Go("Goal", position: new Vector3(20, 0, 0)).transform; g.activateObj = after; });
        });
        Engine.Step();
        // With the player close, the follower's agent is stopped.
        Assert.True(follower.GetComponent<NavMeshAgent>().isStopped);
        rig.player.transform.position = new Vector3(0, 0.9f, -8);
        Engine.Run(3);
        // With the player moved to z -8, the follower halts between z -7 and -6, one to two units
        // short, and idles.
        Assert.InRange(follower.transform.position.z, -7f, -6f);
        Assert.True(follower.GetComponentInChildren<Animator>().GetBool("idleNormal"));

        // The walker has 10 units to cover to its goal. "After" is still off at 2 s and on by 3 s,
        // when the Walker object is also gone.
        walker.goToLocation();
        Engine.Run(2);
        Assert.False(after.activeSelf);
        Engine.Run(1);
        Assert.True(after.activeSelf);
        Assert.Null(GameObject.Find("Walker"));
    }
}
