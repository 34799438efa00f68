/*
 * Each test class below rebuilds the scene through the shared base class, feeds it input lines,
 * and checks either the text each line returns or the scripts' fields and the static GlobalVars
 * afterwards. The returned text seems to list state fields, then a "|", then changes written as
 * "+name" or "-name" for objects that appear or go. Because GlobalVars and the scene are static
 * and shared by every test, tests run one at a time and the constructor resets them before each
 * test.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene anew and plays it through the start's own input lines.
public abstract class SceneTest
{
    protected SceneTest()
    {
        // xUnit builds a new instance for each test, so this reset runs before every test. It must
        // come before Program.Start so the start sees the zeroed values.
        GlobalVars.score = GlobalVars.highScore = GlobalVars.enemiesCreated = 0;
        GlobalVars.playerDetected = GlobalVars.paneteDead = GlobalVars.isPaused = false;
        Program.Start();
    }

    /// <summary>
    /// The lines are played in order, and their outputs are joined so one assertion can search all
    /// of them.
    /// </summary>
    protected static string Play(params string[] lines) => string.Concat(lines.Select(Program.Play));

    /// <summary>
    /// Gives null when no object has the name, which the tests use to check that an object has
    /// gone.
    /// </summary>
    protected static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// Throws if Find gives null, so the name must exist in the current scene.
    /// </summary>
    protected static T Script<T>(string name) where T : Component => (T)Find(name).GetComponent(typeof(T));

    /// <summary>
    /// The change is escaped because "+" is a regex quantifier. The trailing \b stops "+enemy" from
    /// also counting "+enemyRagdoll": in "+enemy +enemyRagdoll" it counts 1.
    /// </summary>
    protected static int Count(string shown, string change) => Regex.Matches(shown, Regex.Escape(change) + @"\b").Count;
}

public class ShootingTests : SceneTest
{
    [Fact]
    public void AShotHitsTheEnemyAndCostsARound()
    {
        var shown = Play("Fire1", "");
        Assert.Contains("+blood +hitSound +muzzleFlash +shootingSound", shown);
        Assert.Contains("ammo=11/12", shown);
        // One hit leaves the enemy at 75, which agrees with the four-hit kill tested further down.
        Assert.Equal(75, Script<BasicEnemyScript>("enemy").enemyHealth);
    }

    [Fact]
    public void SemiAutomaticFiresOncePerPressAutomaticAtItsRate()
    {
        // Holding Fire1 over several lines fires once, and a second press fires again: 12 − 2 =
        // 10.
        Play("3 Fire1", "", "Fire1");
        Assert.Equal(10, Script<ShootScript>("m92fs").currentAmmo);
        // The automatic gun keeps firing while the button is held, so it spends several rounds in
        // one held stretch.
        Play("2", "10 Fire1");
        Assert.Equal(25, Script<ShootScript>("ak47").currentAmmo);
    }

    [Fact]
    public void OtherHitsPushLeaveTheirDecalOrSpareDestructibles()
    {
        // With the enemy switched off, the shot is expected to reach the crate.
        Find("enemy").SetActive(false);
        var crate = Script<Rigidbody>("crate");
        Assert.Contains("+bulletWoodHit", Play("Fire1", ""));
        // A push reaches the velocity through Rigidbody.AddForce, which adds 0.02 of the force.
        Assert.True(crate.velocity.z > 0);
        Script<MaterialScript>("crate").material = "Stone";
        Assert.Contains("+bulletConcreteHit", Play("Fire1", ""));
        // The velocity is zeroed first, so that a zero afterwards shows a destructible crate got
        // no push.
        crate.velocity = new Vector3(0, 0, 0);
        Find("crate").tag = "Destructible";
        Assert.Contains("+bulletConcreteHit", Play("Fire1", ""));
        Assert.Equal(0, crate.velocity.z);
    }
}

public class ReloadTests : SceneTest
{
    [Fact]
    public void RKeyReloadsFullyAfterTheReloadTime()
    {
        Assert.Contains("+reloadingSound +reloadGUI", Play("Fire1", "", "r"));
        var gun = Script<ShootScript>("m92fs");
        // Switching away and back with q while reloading must not cancel the reload.
        Play("2", "q");
        Assert.Equal("m92fs", Script<PlayerHealthScript>("player").currentGun.name);
        Assert.Contains("-reloadGUI", Play("35"));
        // One round moved from reserve to magazine. The reserve starts at 36, as the pickup test's
        // 37–41 range for one to five rounds shows: 36 − 1 = 35.
        Assert.Equal((12, 35, false), (gun.currentAmmo, gun.magazineAmmo, gun.reloading));
    }

    [Fact]
    public void ASmallReserveReloadsPartlyAndAnEmptyOnePlaysNoAmmo()
    {
        var gun = Script<ShootScript>("m92fs");
        gun.magazineAmmo = 1;
        Play("Fire1", "", "Fire1", "", "r", "35");
        // Two shots leave 10, and the reload can add only the single reserve round: 11 in the
        // magazine, 0 in reserve.
        Assert.Equal((11, 0), (gun.currentAmmo, gun.magazineAmmo));
        Assert.Contains("+noAmmoSound", Play("r"));
        Assert.False(gun.reloading);
    }

    [Fact]
    public void FiringEmptyStartsAReload()
    {
        Script<ShootScript>("m92fs").currentAmmo = 0;
        Assert.Contains("+reloadGUI", Play("Fire1"));
    }
}

public class AimAndSwitchTests : SceneTest
{
    [Fact]
    public void Fire2AimsAndTheGunFollowsTheLook()
    {
        // Aiming narrows the view to 40 and the spread to 0.01, and the next line without Fire2
        // restores 60.
        Assert.Contains("fov=40", Play("Fire2"));
        Assert.Equal(0.01f, Script<ShootScript>("m92fs").spread);
        Assert.Contains("fov=60", Play(""));
        Play("look 90 0", "40");
        // After turning the look by 90, the gun's forward points along +x.
        Assert.True(Find("m92fs").transform.forward.x > 0.99f);
        Play("at 0 1 -3", "");
        // Walking to the new position advances the head-bob step counter.
        Assert.True(Script<MouseLookScript>("mainCamera").headbobStepCounter >= 3);
    }

    [Fact]
    public void KeysSwitchGunsAndQGoesBack()
    {
        Assert.Contains("gun=ak47", Play("2"));
        Assert.Contains("gun=revolver", Play("3"));
        // q returns to the gun used before the current one, not to the first gun.
        Assert.Contains("gun=ak47", Play("q"));
        Assert.Contains("gun=m92fs", Play("1"));
    }
}

public class PickupTests : SceneTest
{
    [Fact]
    public void AmmoAddsOneToFiveRoundsAndGoes()
    {
        Play("");
        Assert.Contains("-ammo", Play("at -5 1 -5"));
        Assert.InRange(Script<ShootScript>("m92fs").magazineAmmo, 37, 41);
    }

    [Fact]
    public void AmmoBoxRefillsAndStays()
    {
        Play("", "at 5 1 -5");
        // The box fills the reserve to 60 and stays in the scene.
        Assert.Equal(60, Script<ShootScript>("m92fs").magazineAmmo);
        Assert.NotNull(Find("ammoBox"));
    }

    [Fact]
    public void AFullReserveRefusesThePickup()
    {
        Script<ShootScript>("m92fs").magazineAmmo = 60;
        // With the reserve at 60, neither pickup is taken.
        Assert.DoesNotContain("pickUpAmmo", Play("", "at -5 1 -5", "at 5 1 -5"));
        Assert.NotNull(Find("ammo"));
    }
}

public class PlayerTests : SceneTest
{
    [Fact]
    public void DeathKeepsTheHighScoreAndBringsTheDeathCamera()
    {
        Play("");
        GlobalVars.score = 3;
        GlobalVars.playerHealth = 0;
        // The state part shows no gun ("gun=-"), and the changes add the death camera and remove
        // the player.
        Assert.Matches("health=0 .*gun=- .* [|] \\+deathCamera -player", Play(""));
        Assert.Equal(3, GlobalVars.highScore);
    }

    [Fact]
    public void BloodOverlaysStopAtFifteenABurst()
    {
        Play("100");
        var health = Script<PlayerHealthScript>("player");
        // Hit is set again before each of the 20 lines, but only 15 overlays appear.
        var shown = string.Concat(Enumerable.Range(0, 20).Select(i => { health.hit = true; return Play(""); }));
        Assert.Equal(15, Count(shown, "+bloodScreen"));
    }

    [Fact]
    public void TheDeathScreenRestartsOnROrByItselfAndEscapeGoesToTheMenu()
    {
        Play("");
        GlobalVars.playerHealth = 0;
        Play("");
        GlobalVars.score = 2;
        Assert.Contains("level game", Play("r"));
        Assert.Equal((0, 100f), (GlobalVars.score, GlobalVars.playerHealth));
        Play("");
        GlobalVars.playerHealth = 0;
        Play("");
        // With no key pressed, 195 lines pass without a level load, and the next 10 bring the
        // automatic restart.
        Assert.DoesNotContain("level", Play("195"));
        Assert.Contains("level game", Play("10"));
        Play("");
        GlobalVars.playerHealth = 0;
        Assert.Contains("level menu", Play("", "escape"));
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Assert.Contains("paused=True | +pauseGUI", Play("", "escape"));
        // While paused, Time.time must not move across ten lines.
        var paused = Time.time;
        Play("10");
        Assert.Equal(paused, Time.time);
        Assert.Contains("paused=False | -pauseGUI", Play("escape"));
        Play("");
        Assert.True(Time.time > paused);
    }
}

public class EnemyTests : SceneTest
{
    [Fact]
    public void FourHitsLeaveARagdollAndAWeaponAndScore()
    {
        var shown = Play("Fire1", "", "Fire1", "", "Fire1", "", "Fire1", "");
        Assert.Contains("+enemyRagdoll +enemyWeapon -enemy", shown);
        Assert.Equal(1, GlobalVars.score);
        // The ragdoll outlasts 35 more lines but is gone within the next 10.
        Assert.DoesNotContain("-enemyRagdoll", Play("35"));
        Assert.Contains("-enemyRagdoll", Play("10"));
    }

    [Fact]
    public void NearAnUnawarePlayerItTurnsStandsThenRaisesDetection()
    {
        // The enemy faces the nearby player and stands still with its stop pose, and detection
        // comes only after 120 more lines.
        Play("at 0 1 6", "20");
        Assert.Equal(0, Script<BasicEnemyScript>("enemy").isMoving);
        Assert.True(Script<Animation>("enemy").IsPlaying("stop_pose"));
        Assert.False(GlobalVars.playerDetected);
        Play("120");
        Assert.True(GlobalVars.playerDetected);
    }

    [Fact]
    public void DetectedItFiresBurstsThatHurtThePlayer()
    {
        GlobalVars.playerDetected = true;
        Assert.Contains("+impactSound +muzzleFlash +shootingSound", Play("160"));
        // Health below 97 means more than one enemy bullet's worth of damage, which the bullet
        // test puts at 3.
        Assert.True(GlobalVars.playerHealth < 97);
    }

    [Fact]
    public void ItGoesOnDeathLimitOrWaterOrWhenPaneteDies()
    {
        foreach (var tag in new[] { "DeathLimit", "Water" })
        {
            // The scene restarts for each tag, and a collider with that tag is placed on the
            // enemy.
            Program.Start();
            var limit = new GameObject(tag) { tag = tag };
            limit.transform.position = Find("enemy").transform.position;
            limit.AddComponent<Collider>();
            Assert.Contains("-enemy", Play(""));
        }
        Program.Start();
        GlobalVars.paneteDead = true;
        // With panete dead, no enemies remain and the spawner itself is removed.
        Assert.Contains("enemies=0", Play(""));
        Assert.Null(Find("spawner"));
    }
}

public class SpawnerTests : SceneTest
{
    [Fact]
    public void ItSpawnsEveryThreeToEightSecondsThenSlower()
    {
        Assert.Equal(0, Count(Play("59"), "+enemy"));
        var spawned = Count(Play("106"), "+enemy");
        Assert.True(spawned > 0);
        // Each "+enemy" must match one increment of GlobalVars.enemiesCreated.
        Assert.Equal(spawned, GlobalVars.enemiesCreated);
        // Past 51 created enemies, the spawner's interval is expected to lie between 6 and 12.
        GlobalVars.enemiesCreated = 51;
        Play("165");
        Assert.InRange(Script<BasicSpawnerScript>("spawner").creationTime, 6, 12);
    }

    [Fact]
    public void BulletsAreConsumedAndHurtItOnlyWhenDestroyable()
    {
        Assert.Contains("-bullet", Play("6"));
        // A hit takes 50 off a destroyable spawner, from 500 to 450. A non-destroyable one still
        // consumes the bullet but keeps 500.
        Assert.Equal(450, Script<BasicSpawnerScript>("spawner").spawnerHealth);
        Program.Start();
        Script<BasicSpawnerScript>("spawner").destroyable = false;
        Assert.Contains("-bullet", Play("6"));
        Assert.Equal(500, Script<BasicSpawnerScript>("spawner").spawnerHealth);
    }

    [Fact]
    public void AtNoHealthItExplodes()
    {
        Script<BasicSpawnerScript>("spawner").spawnerHealth = 0;
        Assert.Contains("+explosion -spawner", Play(""));
    }
}

public class BulletTests : SceneTest
{
    [Fact]
    public void AnEnemyBulletThatHitsThePlayerTakesThree()
    {
        var shown = Play("6");
        Assert.Contains("health=97", shown);
        Assert.Contains("-enemyBullet", shown);
        Assert.Contains("+bloodScreen", shown);
    }

    [Fact]
    public void BulletsLiveFiveSecondsWithinTheirDistanceAndTerrainStopsThem()
    {
        // With the bullet stopped, only its lifetime can remove it: it survives 95 lines and goes
        // within the next 10.
        Script<Rigidbody>("bullet").velocity = new Vector3(0, 0, 0);
        Assert.DoesNotContain("-bullet", Play("95"));
        Assert.Contains("-bullet", Play("10"));
        Program.Start();
        // Both bullets are moved far beyond their allowed distance.
        Find("bullet").transform.position = new Vector3(2000, 1, 0);
        Find("enemyBullet").transform.position = new Vector3(2000, 1, 0);
        Assert.Contains("-enemyBullet -bullet", Play(""));
        Program.Start();
        // Just below ground level, the terrain check removes the bullet.
        Find("bullet").transform.position = new Vector3(10, -0.05f, 4);
        Assert.Contains("-bullet", Play(""));
    }
}

public class LevelTwoAndSplatterTests : SceneTest
{
    [Fact]
    public void TheTriggerWakesItsEnemiesOnTheFirstEntryOnly()
    {
        Assert.Contains("enemies=2", Play("at 0 1 -20"));
        Assert.True(GlobalVars.playerDetected);
        var woken = Script<lvl2trigger1Script>("lvl2trigger").enemies[0];
        // The woken enemy is switched off and the player leaves and re-enters. It stays off, so
        // the trigger acts only on the first entry.
        woken.SetActive(false);
        Play("at 0 1 -10", "at 0 1 -20");
        Assert.False(woken.activeSelf);
    }

    [Fact]
    public void AClickLeavesASplatThatThrowsDrips()
    {
        var shown = Play("click 320 0");
        Assert.Contains("+splat +drip", shown);
        Assert.Contains("-splat", Play("45"));
        // Every drip that appeared must be removed within the next 60 lines.
        Assert.Equal(Count(shown, "+drip"), Count(Play("60"), "-drip"));
    }
}
