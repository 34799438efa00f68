// The start: does the host's part for the game's scripts. It builds the scene as the editor would
// have set it up, runs it frame by frame from typed input and prints what changed. Art and sound
// are blank objects named for what they stand for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Status text of the last printed frame. Frame prints nothing when the status, the level and
    /// the set of objects are all unchanged. Start resets this to null, so the first frame always
    /// prints.
    /// </summary>
    static string last;

    public static void Main()
    {
        Start();
        // Reads until input ends and writes each line's output as soon as that line is played.
        for (string line; (line = Console.ReadLine()) != null;)
            Console.Write(Play(line));
    }

    // Registers the levels, fixes the seed and loads level 0.
    public static void Start()
    {
        // Clearing first lets Start run again for a fresh game. Levels are indexed in the order
        // added, so "game" is 0 and "menu" is 1.
        Host.levels.Clear();
        Host.levels.Add(("game", Game));
        Host.levels.Add(("menu", () => { }));
        // A fixed seed makes every run with the same input draw the same random numbers.
        UnityEngine.Random.seed = 1;
        Time.time = 0;
        Time.timeScale = 1;
        // With before empty, a key held on the first frame counts as newly pressed.
        Input.before.Clear();
        last = null;
        // Builds level 0 at once rather than at the end of a frame, so the scene exists before the
        // first line is played.
        Host.Load(0);
    }

    // One line of input: an optional count N of frames, then what is held in them. A lone 1, 2 or 3
    // is that key.
    public static string Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        // A line starting with # is a comment and plays no frames.
        if (words.Count > 0 && words[0].StartsWith("#"))
            return "";
        var frames = 1;
        // A leading number is a frame count when more words follow it or it lies outside 1 to 3.
        // "3" holds key 3 for one frame, "3 w" holds w for three frames, "5" plays five empty
        // frames, and "0" or a negative count plays none.
        if (words.Count > 0 && int.TryParse(words[0], out var count) && (words.Count > 1 || count < 1 || count > 3))
        {
            frames = count;
            words.RemoveAt(0);
        }
        var output = new StringBuilder();
        for (int i = 0; i < frames; i++)
            output.Append(Frame(words));
        return output.ToString();
    }

    static string Frame(List<string> words)
    {
        // held and axes are rebuilt every frame, so a key or a look lasts only for the frames of
        // its own line.
        Input.held.Clear();
        Input.axes.Clear();
        for (int i = 0; i < words.Count; i++)
            switch (words[i])
            {
                // look takes two numbers, the mouse movement along x and y for this frame.
                case "look":
                    Input.axes["Mouse X"] = Number(words[++i]);
                    Input.axes["Mouse Y"] = Number(words[++i]);
                    break;
                // click holds mouse button 0 and takes the pointer's x and y.
                case "click":
                    Input.held.Add("mouse 0");
                    Input.mousePosition = new Vector3(Number(words[++i]), Number(words[++i]), 0);
                    break;
                // at moves the active Player-tagged object to x y z. It still consumes its three
                // numbers when there is no such object.
                case "at":
                    var at = new Vector3(Number(words[++i]), Number(words[++i]), Number(words[++i]));
                    var player = GameObject.FindWithTag("Player");
                    if (player)
                        player.transform.position = at;
                    break;
                // Any other word is held as a key or button name exactly as written, such as "r"
                // or "escape".
                default:
                    Input.held.Add(words[i]);
                    break;
            }
        // Snapshot of the scene before the frame. Set differences after it give the added (+name)
        // and removed (-name) objects.
        var before = Host.objects.ToList();
        var level = Host.Frame(0.05f);
        var status = Status();
        // After a level load the whole scene is new, so no +/- list is built.
        var changes = level != null ? "" : string.Join(" ", Host.objects.Except(before).Select(o => "+" + o.name).Concat(before.Except(Host.objects).Select(o => "-" + o.name)));
        // Time is printed but not compared, so a frame in which only time passes prints nothing.
        if (level == null && status == last && changes == "")
            return "";
        last = status;
        // "level game" goes first when a load happened this frame. The first frame at timeScale 1
        // starts "t=0.05 ".
        return (level != null ? "level " + level + "\n" : "") + string.Format(CultureInfo.InvariantCulture, "t={0:0.00} ", Time.time) + status + (changes == "" ? "" : " | " + changes) + "\n";
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static string Status()
    {
        var player = GameObject.FindWithTag("Player");
        // Prints "-" when no active Player-tagged object exists or it has no current gun.
        var gun = player ? ((PlayerHealthScript)player.GetComponent(typeof(PlayerHealthScript))).currentGun : null;
        var camera = Camera.main;
        return string.Format(CultureInfo.InvariantCulture, "health={0} high={1} score={2} gun={3} ammo={4}/{5} reserve={6}/{7} fov={8} enemies={9} paused={10}",
            GlobalVars.playerHealth, GlobalVars.highScore, GlobalVars.score,
            gun ? gun.name : "-",
            GlobalVars.currentAmmo, GlobalVars.maxCurrentAmmo, GlobalVars.magazineAmmo, GlobalVars.maxMagazineAmmo,
            camera ? camera.fieldOfView.ToString(CultureInfo.InvariantCulture) : "-",
            Host.objects.Count(o => o.tag == "Enemy" && o.activeInHierarchy), GlobalVars.isPaused);
    }

    // Level 0: the player faces +z with an enemy ahead; pickups behind, the level-2 trigger farther
    // behind.
    static void Game()
    {
        // Radius 1000 centred 1000 below the origin puts the top at y=0. The player's radius-1
        // body at y=1 is exactly 1001 away, and Contacts needs a distance below 1001, so the two
        // never touch.
        Body(Make("Terrain", false, 0, -1000, 0), 1000);

        var player = Make("player", false, 0, 1, 0);
        player.tag = "Player";
        Body(player, 1);
        var health = player.AddComponent<PlayerHealthScript>();
        // The camera is made at world y 1.6 and then parented, so it sits 0.6 above the player's
        // centre and follows its moves.
        var camera = Make("mainCamera", false, 0, 1.6f, 0, player);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseLookScript>();
        // splat and drip are blanks, so they stay outside the scene and are only handed to the
        // scripts.
        var splat = Blank("splat");
        splat.AddComponent<splatterCore>().drip = Blank("drip");
        camera.AddComponent<splatterCast>().splat = splat;
        health.m92fs = Gun("m92fs", player, 25, false, 0, 1.5f, 12, 36, 60, 0.04f, 0.01f);
        health.ak47 = Gun("ak47", player, 20, true, 0.1f, 2, 30, 90, 120, 0.06f, 0.02f);
        health.revolver = Gun("revolver", player, 50, false, 0, 2.5f, 6, 18, 30, 0.03f, 0.005f);
        // Being a blank, deathCamera is not in Host.objects, so FindWithTag never returns it
        // despite its tag.
        health.deathCamera = Blank("deathCamera");
        health.deathCamera.tag = "MainCamera";
        health.deathCamera.AddComponent<Camera>();
        health.deathCamera.AddComponent<PlayerDeadScript>().deadText = Blank("deadText");
        health.pauseGUI = Blank("pauseGUI");
        health.pauseGUI.AddComponent<PauseScript>();
        health.bloodScreen = Blank("bloodScreen");
        health.statScreen = Blank("statScreen");

        // Turning the enemy 180 degrees also turns its child shootArea, made at z 10.5, round to z
        // 9.5, the side facing the player at the origin.
        Enemy(false, 0, 1, 10).transform.rotation = Quaternion.Euler(0, 180, 0);

        var spawner = Make("spawner", false, 10, 1.5f, 10);
        Body(spawner, 1);
        var spawning = spawner.AddComponent<BasicSpawnerScript>();
        // This enemy is a prefab: it is outside the scene and only handed to BasicSpawnerScript.
        spawning.enemy = Enemy(true, 0, 0, 0).transform;
        spawning.explosionEffect = Blank("explosion").transform;
        spawning.destroyable = true;

        var crate = Make("crate", false, 0, 1.5f, 25);
        Body(crate, 1.5f);
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<MaterialScript>().material = "Wood";

        // Each pickup is about 7.07 from the player's start, beyond the 1.5 sum of radii, so the
        // player must move to touch it.
        var ammo = Make("ammo", false, -5, 1, -5);
        Body(ammo, 0.5f);
        ammo.AddComponent<AmmoScript>().pickUpAmmo = Blank("pickUpAmmo");
        var ammoBox = Make("ammoBox", false, 5, 1, -5);
        Body(ammoBox, 0.5f);
        ammoBox.AddComponent<AmmoBoxScript>().pickUpAmmo = Blank("pickUpAmmo");

        var trigger = Make("lvl2trigger", false, 0, 1, -20);
        // A trigger body makes contact send OnTriggerEnter instead of OnCollisionEnter.
        Body(trigger, 2).isTrigger = true;
        var sleeper = Enemy(false, 0, 1, -30);
        // While inactive, the sleeper's scripts are not updated and FindWithTag skips it.
        sleeper.SetActive(false);
        trigger.AddComponent<lvl2trigger1Script>().enemies = new[] { sleeper };

        var enemyBullet = Make("enemyBullet", false, -6, 1, 0);
        Body(enemyBullet, 0.1f);
        // Moves 1 unit per 0.05 s frame. Unless something else moves it, it reaches x=-1 in the
        // fifth frame, within 1.1 of the player's centre, and OnCollisionEnter goes to both.
        enemyBullet.AddComponent<Rigidbody>().velocity = new Vector3(20, 0, 0);
        enemyBullet.AddComponent<BasicEnemyBulletScript>().impactSound = Blank("impactSound");
        var bullet = Make("bullet", false, 10, 1.5f, 4);
        bullet.tag = "Bullet";
        Body(bullet, 0.1f);
        // Moves 1 unit per frame along z and reaches z=9 in the fifth frame, within 1.1 of the
        // spawner at z=10.
        bullet.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
        bullet.AddComponent<BasicBulletScript>();
    }

    /// <summary>
    /// Makes a gun as a child of the player with a full clip. Its position is given in world
    /// coordinates, which equal offsets from the player only while the player stands at the origin.
    /// </summary>
    static GameObject Gun(string name, GameObject player, int damage, bool automatic, float fireRate, float reloadTime, int clip, int reserve, int maxReserve, float spreadNoAim, float spreadAim)
    {
        var gun = Make(name, false, 0.1f, 1.5f, 0.5f, player);
        var shoot = gun.AddComponent<ShootScript>();
        shoot.weaponDamage = damage;
        shoot.automaticWeapon = automatic;
        shoot.fireRate = fireRate;
        shoot.reloadTime = reloadTime;
        shoot.currentAmmo = shoot.maxCurrentAmmo = clip;
        shoot.magazineAmmo = reserve;
        shoot.maxMagazineAmmo = maxReserve;
        shoot.spreadNoAim = spreadNoAim;
        shoot.spreadAim = spreadAim;
        shoot.gunbobAmountX = shoot.gunbobAmountY = 0.01f;
        // shootArea is made 0.3 ahead of the gun and parented to it, so it follows the gun.
        shoot.shootArea = Make("shootArea", false, 0.1f, 1.5f, 0.8f, gun).transform;
        shoot.muzzleFlash = Blank("muzzleFlash");
        shoot.shootingSound = Blank("shootingSound");
        shoot.reloadingSound = Blank("reloadingSound");
        shoot.noAmmoSound = Blank("noAmmoSound");
        shoot.reloadGUI = Blank("reloadGUI");
        shoot.bulletWoodHit = Blank("bulletWoodHit");
        shoot.bulletConcreteHit = Blank("bulletConcreteHit");
        return gun;
    }

    // Facing +z, its shooting point half a unit ahead.
    static GameObject Enemy(bool prefab, float x, float y, float z)
    {
        // The prefab flag also goes to shootArea. The other parts come from Blank and are prefabs
        // even for a live enemy.
        var enemy = Make("enemy", prefab, x, y, z);
        enemy.tag = "Enemy";
        var script = enemy.AddComponent<BasicEnemyScript>();
        enemy.AddComponent<CharacterController>().radius = 1;
        enemy.AddComponent<Animation>();
        script.shootArea = Make("shootArea", prefab, x, y, z + 0.5f, enemy).transform;
        var ragdoll = Blank("enemyRagdoll");
        ragdoll.AddComponent<RagdollDestroyScript>();
        script.enemyRagdoll = ragdoll.transform;
        var weapon = Blank("enemyWeapon");
        weapon.AddComponent<Rigidbody>();
        script.enemyWeapon = weapon.transform;
        script.blood = Blank("blood").transform;
        script.hitSound = Blank("hitSound");
        script.playSounds = Blank("enemySounds");
        script.muzzleFlash = Blank("muzzleFlash");
        script.shootingSound = Blank("shootingSound");
        script.impactSound = Blank("impactSound");
        script.bulletWoodHit = Blank("bulletWoodHit");
        script.bulletConcreteHit = Blank("bulletConcreteHit");
        return enemy;
    }

    /// <summary>
    /// Position is set before the parent, and setting the parent keeps the world pose, so x, y and
    /// z are world coordinates and the local offset becomes their difference from the parent.
    /// </summary>
    static GameObject Make(string name, bool prefab, float x, float y, float z, GameObject parent = null)
    {
        var made = new GameObject(name, prefab);
        made.transform.position = new Vector3(x, y, z);
        if (parent)
            made.transform.parent = parent.transform;
        return made;
    }

    /// <summary>
    /// Always a prefab: outside the scene, never updated, found or touched.
    /// </summary>
    static GameObject Blank(string name) => new GameObject(name, true);

    /// <summary>
    /// Radius is all that Contacts uses: two bodies touch when their centres are closer than the
    /// sum of their radii.
    /// </summary>
    static Collider Body(GameObject o, float radius)
    {
        var body = o.AddComponent<Collider>();
        body.radius = radius;
        return body;
    }
}
