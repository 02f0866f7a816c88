/*
 * Checks the player's weapons and items: pistol and shotgun shots that damage, push or leave
 * effects depending on what they hit, reloading from the ammo bank, melee timing, item and weapon
 * switching, and breakable objects. Build keeps the camera and effect prefabs in fields so that
 * Pistol and Shotgun can wire them in. Target places boxes 5 ahead along z, and Aim slides the
 * camera along x to pick one. Fire taps Mouse0 for one frame and then waits 0.4 s.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Scene;

public class WeaponTests
{
    Camera cam;
    /// <summary>
    /// Build fills these, and the gun factories read them, so those factories must run after Build
    /// in the same builder.
    /// </summary>
    GameObject flash, blood, corpseBlood, sparks, hole;

    // The camera at the origin looking down +z, and the effect prefabs the guns spawn.
    void Build()
    {
        // A manager with a bare player object; the item test fetches it by name later.
        Manager(Go("Player"));
        cam = Go("Camera", position: new Vector3(0, 1.6f, 0)).Add<Camera>();
        flash = Go("Flash", active: false);
        // The pistol test reads followObject.follow on each blood clone, so the prefab carries
        // one.
        blood = Engine.Prefab("Blood"); blood.Add<followObject>();
        corpseBlood = Engine.Prefab("CorpseBlood"); sparks = Engine.Prefab("Sparks"); hole = Engine.Prefab("Hole");
    }

    PistolScript Pistol() => Go("Pistol").Add<PistolScript>(p =>
    {
        p.gameObject.Add<Animator>(); p.shakeAnim = p.GetComponent<Animator>(); p.ShootSFX = p.gameObject.Sound(); p.reloadSFX = p.gameObject.Sound();
        p.muzzleFlash = flash; p.bloodEffect = blood; p.bloodEffectCorpse = corpseBlood; p.bloodDecal.Add(hole); p.mainCam = cam;
        // gunMask 1 hits only layer 0, where all these boxes are; bloodMask 0 matches no layer;
        // maxSpread 0 keeps shots on the camera's line.
        p.sparkhit = sparks; p.BulletHole = hole; p.gunMask = 1; p.bloodMask = 0; p.maxSpread = 0;
    });

    shotgunScript Shotgun(bool firstLevel) => Go("Shotgun").Add<shotgunScript>(p =>
    {
        p.gameObject.Add<Animator>(); p.shakeAnim = p.GetComponent<Animator>(); p.ShootSFX = p.gameObject.Sound(); p.reloadSFX = p.gameObject.Sound();
        p.muzzleFlash = flash; p.bloodEffect = blood; p.bloodEffectCorpse = corpseBlood; p.mainCam = cam;
        // isFirstLevel decides whether the shotgun keeps the scene's ammo or takes the values in
        // saveLoadStats, as the end of the shotgun test shows.
        p.sparkhit = sparks; p.BulletHole = hole; p.gunMask = 1; p.maxSpread = 0; p.isFirstLevel = firstLevel;
    });

    // Something to shoot, 5 in front of the camera once the camera is moved to x.
    static GameObject Target(string name, float x, string tag = null) => Rig.Box(name, new Vector3(x, 1.6f, 5), Vector3.one, tag).gameObject;

    /// <summary>
    /// The camera keeps looking down +z, so its x alone chooses the target.
    /// </summary>
    void Aim(float x) => cam.transform.position = new Vector3(x, 1.6f, 0);

    static void Fire()
    {
        Engine.Hold(KeyCode.Mouse0);
        Engine.Step();
        Engine.Hold();
        // The 0.4 s gives the shot and its effects time to play out before the next check.
        Engine.Run(0.4f);
    }

    [Fact]
    public void PistolShootsDamagesAndPlacesEffects()
    {
        PistolScript pistol = null; objectHP crate = null; enemyHP enemy = null; Rigidbody loose = null;
        Start(() =>
        {
            Build();
            pistol = Pistol();
            crate = Target("Crate", 0).Add<objectHP>(o => o.hp = 50);
            var root = Go("Enemy", position: new Vector3(10, 0, 5));
            enemy = root.Add<enemyHP>(e => e.hp = 100);
            Target("Head", 10, "EnemyColliderAliveHead").transform.SetParent(root.transform);
            Target("Body", 20, "EnemyColliderAlive").transform.SetParent(root.transform);
            loose = Target("Can", 30).Add<Rigidbody>(r => r.useGravity = false);
            Target("Wall", 40, "staticObj");
        });
        Engine.Hold(KeyCode.Mouse0);
        // No shot has gone by 0.25 s: the magazine is still 6 and the crate still 50. By 0.35 s
        // one round is spent and the crate has lost 10.
        Engine.Run(0.25f);
        Assert.Equal(6, PistolScript.LoadedAmmo);
        Assert.Equal(50f, crate.hp);
        Engine.Run(0.1f);
        Assert.Equal(5, PistolScript.LoadedAmmo);
        Assert.True(flash.activeSelf);
        Assert.Equal(40f, crate.hp);
        // The next shot comes between 0.55 s and 0.7 s of holding, so held fire repeats rather
        // than firing once.
        Engine.Run(0.2f);
        Assert.Equal(5, PistolScript.LoadedAmmo);
        Engine.Run(0.15f);
        Assert.Equal(4, PistolScript.LoadedAmmo);
        Engine.Hold();
        Engine.Run(0.4f);
        Assert.False(flash.activeSelf);
        // Hitting the untagged crate left sparks.
        Assert.NotNull(GameObject.Find("Sparks(Clone)"));

        Aim(10); Fire();
        // The head box costs 40 of 100 hp and sets headLastHit; the body box, hit next, costs 10.
        Assert.Equal(60f, enemy.hp);
        Assert.True(enemy.headLastHit);
        Aim(20); Fire();
        Assert.Equal(50f, enemy.hp);
        // Each enemy hit leaves a blood clone whose followObject tracks the box struck, and the
        // test expects Head, then Body.
        Assert.Equal(new[] { "Head", "Body" }, GameObject.FindGameObjectsWithTag("Untagged")
            .Where(g => g.name == "Blood(Clone)").Select(g => g.GetComponent<followObject>().follow.name));
        Aim(30); Fire();
        // A plain, untagged rigid body is pushed along the shot, reaching 0.6 on z.
        Assert.Equal(0.6f, loose.velocity.z, 3);
        Aim(40); Fire();
        // The staticObj wall gets a bullet hole.
        Assert.NotNull(GameObject.Find("Hole(Clone)"));

        // Nothing left in the magazine or the bank: Fire1 fires nothing.
        PistolScript.LoadedAmmo = 0; PistolScript.AmmoCount = 0;
        float hp = crate.hp;
        Aim(0);
        Engine.Hold(KeyCode.Mouse0);
        // A second of held fire with both counts at 0: nothing fires and no reload happens.
        Engine.Run(1);
        Assert.Equal(0, PistolScript.LoadedAmmo);
        Assert.Equal(hp, crate.hp);
    }

    [Fact]
    public void PistolReloadsFromTheBank()
    {
        Start(() => { Build(); Pistol(); });
        Engine.Run(0.4f);
        PistolScript.LoadedAmmo = 0; PistolScript.AmmoCount = 10;
        // An empty magazine starts a reload without R, and it finishes between 0.9 s and 1.1 s
        // later.
        Engine.Run(0.9f);
        Assert.Equal(0, PistolScript.LoadedAmmo);
        Engine.Run(0.2f);
        // Loading 6 from a bank of 10 leaves 4, so the magazine holds 6.
        Assert.Equal(6, PistolScript.LoadedAmmo);
        Assert.Equal(4, PistolScript.AmmoCount);

        PistolScript.LoadedAmmo = 3;
        // R with 3 loaded takes only the missing 3, leaving 1 in the bank.
        Press(KeyCode.R);
        Engine.Run(1.1f);
        Assert.Equal(6, PistolScript.LoadedAmmo);
        Assert.Equal(1, PistolScript.AmmoCount);

        PistolScript.LoadedAmmo = 0; PistolScript.AmmoCount = 2;
        Engine.Run(1.1f);
        // With just 2 in the bank, the magazine gets 2, not 6.
        Assert.Equal(2, PistolScript.LoadedAmmo);
        Assert.Equal(0, PistolScript.AmmoCount);
    }

    [Fact]
    public void ShotgunFiresSixPelletsAndTakesSavedAmmoOnLaterLevels()
    {
        objectHP crate = null; TextMeshProUGUI count = null;
        Start(() =>
        {
            Build();
            Shotgun(true);
            crate = Target("Crate", 0).Add<objectHP>(o => o.hp = 100);
            count = Go("Ammo").Add<TextMeshProUGUI>();
            count.gameObject.Add<ammoCount>();
        });
        shotgunScript.AmmoCount = 5;
        Engine.Run(0.4f);
        // The count text reads loaded/stored, two digits each: 3 and 5.
        Assert.Equal("03/05", count.text);
        Fire();
        // Six pellets of 10, with no spread, all hit: one shell takes the crate from 100 to 40.
        Assert.Equal(40f, crate.hp);
        Assert.Equal(2, shotgunScript.LoadedAmmo);

        // Set before the new Start so that the next shotgun, not marked as first level, reads
        // them.
        saveLoadStats.loadedAmmoCount = 1; saveLoadStats.storedAmmoCount = 7;
        Start(() => { Build(); Shotgun(false); });
        Engine.Step();
        Assert.Equal(1, shotgunScript.LoadedAmmo);
        Assert.Equal(7, shotgunScript.AmmoCount);
    }

    [Fact]
    public void MeleeHitsWhatTheSphereMeetsAfterTheSwingDelay()
    {
        objectHP crate = null;
        Start(() =>
        {
            Build();
            Go("Axe").Add<MeleeScript>(m => { m.gameObject.Add<Animator>(); m.shakeAnim = m.GetComponent<Animator>(); m.ShootSFX = m.gameObject.Sound(); m.mainCam = cam; m.gunMask = 1; });
            // Small and 0.3 off the camera's line at x 0, so a ray straight ahead passes beside
            // it, spanning x 0.2 to 0.4.
            crate = Rig.Box("Crate", new Vector3(0.3f, 1.6f, 2), new Vector3(0.2f, 0.2f, 0.2f)).gameObject.Add<objectHP>(o => o.hp = 50);
        });
        // Waits 0.3 s first; the click is then held for a single frame.
        Engine.Run(0.3f);
        Engine.Hold(KeyCode.Mouse0);
        Engine.Step();
        Engine.Hold();
        Engine.Run(0.1f);
        Assert.Equal(50f, crate.hp);
        Engine.Run(0.15f);
        // The hit lands between 0.1 s and 0.25 s after the click.
        Assert.Equal(40f, crate.hp);
    }

    [Fact]
    public void ItemsSwitchByScrollAndKeysAndDropOrGetUsed()
    {
        itemSwitching items = null; Transform held = null, spare = null, drop = null;
        Start(() =>
        {
            Build();
            held = Go("Held").transform; spare = Go("Spare").transform; drop = Go("DropPoint", position: new Vector3(0, 0, 3)).transform;
            var pm = GameObject.Find("PlayerManager").GetComponent<PlayerManager>();
            pm.equippedItemHolder = held; pm.unequippedItemHolder = spare;
            items = held.gameObject.Add<itemSwitching>(s =>
            {
                s.Anim = s.gameObject.Add<Animator>(); s.dropPoint = drop;
                // Every public field ending in Player gets an inactive child of spare, and each
                // field ending in Pickup gets a prefab named after the field, so pickups clone as,
                // for example, pistolPickup(Clone).
                foreach (var f in typeof(itemSwitching).GetFields().Where(f => f.Name.EndsWith("Player")))
                    f.SetValue(s, Go(f.Name, spare, active: false).transform);
                foreach (var f in typeof(itemSwitching).GetFields().Where(f => f.Name.EndsWith("Pickup")))
                    f.SetValue(s, Engine.Prefab(f.Name));
                // Only the hammer, pistol and lever start as held items; the rest stay under
                // spare.
                s.hammerPlayer.SetParent(held); s.pistolPlayer.SetParent(held); s.leverPlayer.SetParent(held);
            });
        });
        Engine.Run(0.7f);
        Assert.True(items.hammerPlayer.gameObject.activeSelf);
        Engine.Mouse(0, 0, 1);
        Engine.Step();
        // After the scroll the hammer stays out for 0.2 s, and by 0.3 s the pistol has replaced
        // it.
        Engine.Run(0.2f);
        Assert.True(items.hammerPlayer.gameObject.activeSelf);
        Engine.Run(0.1f);
        Assert.True(items.pistolPlayer.gameObject.activeSelf && !items.hammerPlayer.gameObject.activeSelf);

        Engine.Run(0.4f);
        Press(KeyCode.Alpha3);
        Engine.Run(0.7f);
        Assert.True(items.leverPlayer.gameObject.activeSelf && !items.pistolPlayer.gameObject.activeSelf);
        // Using the lever returns it to spare, hidden, with no pickup dropped, and the pistol
        // comes back out 0.7 s later.
        items.useLever();
        Engine.Run(0.3f);
        Assert.Same(spare, items.leverPlayer.parent);
        Assert.False(items.leverPlayer.gameObject.activeSelf);
        Assert.Null(GameObject.Find("leverPickup(Clone)"));
        Engine.Run(0.7f);
        Assert.True(items.pistolPlayer.gameObject.activeSelf);

        // Q drops the pistol: it goes back to spare and a pistolPickup clone appears at the drop
        // point (0, 0, 3). The hammer, the only child left under held, is then drawn.
        Press(KeyCode.Q);
        Engine.Run(0.3f);
        Assert.Same(spare, items.pistolPlayer.parent);
        var pickup = GameObject.Find("pistolPickup(Clone)");
        Assert.Equal(new Vector3(0, 0, 3), pickup.transform.position);
        Engine.Run(0.7f);
        Assert.Equal(1, held.childCount);
        Assert.True(items.hammerPlayer.gameObject.activeSelf);
    }

    [Fact]
    public void WeaponSwitchingSkipsUnownedSlotsAndNamesTheWeapon()
    {
        weaponSwitching weapons = null; TextMeshProUGUI label = null; GameObject[] guns = null;
        // The last level ended with the shotgun in hand; this one starts with the pistol drawn.
        weaponSwitching.usingShotgun = true;
        Start(() =>
        {
            Build();
            var holder = Go("WeaponHolder");
            guns = new[] { Go("Pistol", holder.transform), Go("MachineGun", holder.transform, active: false), Go("Shotgun", holder.transform, active: false) };
            weapons = holder.Add<weaponSwitching>(w =>
            {
                // Only the pistol starts owned.
                w.weapons = guns.Select(g => new Weapon { weaponObj = g, hasWeapon = g == guns[0] }).ToArray();
                w.weaponHolder = holder.transform; w.Anim = holder.Add<Animator>();
                w.meleeCrosshair = Go("C1").Add<UnityEngine.UI.Image>(); w.pistolCrosshair = Go("C2").Add<UnityEngine.UI.Image>();
                w.machinegunCrosshair = Go("C3").Add<UnityEngine.UI.Image>(); w.shotgunCrosshair = Go("C4").Add<UnityEngine.UI.Image>();
            });
            label = Go("WeaponName").Add<TextMeshProUGUI>();
            label.gameObject.Add<weaponNameUI>();
        });
        Engine.Step();
        Assert.Equal("PISTOL", label.text);

        // Picking up slot 2 and raising the count to 2 draws the shotgun on the next frame.
        weapons.pickedUpWeapon(2);
        weapons.collectWeaponsCount = 2;
        Engine.Step();
        Assert.True(guns[2].activeSelf && !guns[0].activeSelf);
        Assert.Equal("SHOTGUN", label.text);

        // Scrolling down from slot 2 skips the unowned slot 1 and lands on the pistol.
        Engine.Mouse(0, 0, -1);
        Engine.Step();
        Engine.Run(0.3f);
        Assert.Equal(0, weapons.activeWeapon);
        Assert.True(guns[0].activeSelf && !guns[1].activeSelf && !guns[2].activeSelf);
        Assert.Equal("PISTOL", label.text);

        Engine.Run(0.5f);
        // Alpha3 leaves the pistol out, since the machine gun is unowned; Alpha4 then draws the
        // shotgun.
        Press(KeyCode.Alpha3);
        Engine.Run(0.7f);
        Assert.True(guns[0].activeSelf);
        Press(KeyCode.Alpha4);
        Engine.Run(0.7f);
        Assert.True(guns[2].activeSelf && !guns[0].activeSelf);
        Assert.Equal("SHOTGUN", label.text);
    }

    [Fact]
    public void BrokenObjectSpawnsItsEffectAndPickupsOnce()
    {
        objectHP box = null;
        Start(() =>
        {
            box = Go("Box", position: new Vector3(1, 0, 1)).Add<objectHP>(o =>
            {
                // The debris is expected at explodePoint (1, 2, 1), not at the box's own (1, 0,
                // 1).
                o.hp = 20; o.spawn01 = Engine.Prefab("Debris"); o.spawnAtTransform = true; o.explodePoint = Go("Point", position: new Vector3(1, 2, 1)).transform;
                o.spawnPickup = true; o.singlePickup = Engine.Prefab("Shells"); o.spawnRandomPickup = true; o.randomSpawn.Add(Engine.Prefab("Beans"));
            });
        });
        Engine.Step();
        // With 20 hp, the first 10 damage leaves the box whole.
        box.dealDamage(10);
        Assert.Null(GameObject.Find("Debris(Clone)"));
        box.dealDamage(10);
        // The second 10 breaks the box; the third lands on a box already broken, and the Single
        // check shows no second debris appeared.
        box.dealDamage(10);
        Assert.Equal(new Vector3(1, 2, 1), GameObject.Find("Debris(Clone)").transform.position);
        Assert.Equal(new Vector3(1, 0.5f, 1), GameObject.Find("Shells(Clone)").transform.position);
        // Both pickups appear 0.5 above the box's position.
        Assert.Equal(new Vector3(1, 0.5f, 1), GameObject.Find("Beans(Clone)").transform.position);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Debris(Clone)");
        Engine.Step();
        // The box itself is gone one step later.
        Assert.Null(GameObject.Find("Box"));
    }
}
