/*
 * Plays each level's special power through the console host. A power button appears only after the
 * first enemies are out and the enemy's gold is spent, which SpendEnemyBudget arranges. Units are
 * placed by tap commands, and each test then checks where the called units stand, which sounds
 * play and which objects are shown or hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level powers and the promo buttons.</summary>
public class PowerTests : HostTest
{
    /// <summary>Waits for the first enemies, then spends the enemy's budget, so that a power may show.</summary>
    void SpendEnemyBudget()
    {
        Assert.True(WaitUntil(() => Alive<EnemyWarrior>().Any(), 5));
        Set("enemyGold", 0);
    }

    /// <summary>
    /// Positions are compared by their string form, so two positions that format alike count as
    /// equal.
    /// </summary>
    static string Where(Component c) => c.transform.position.ToString();

    /// <summary>Each unit stands at one of the points (or has taken its first step from it).</summary>
    static void StandAt(IEnumerable<Component> points, IEnumerable<Warrior> units)
    {
        Assert.Equal(points.Count(), units.Count());
        // The 0.5 distance allows a unit that has already stepped off its point.
        Assert.All(points, p => Assert.Contains(units, u => Vector3.Distance(u.transform.position, p.transform.position) < 0.5f));
    }

    [Fact]
    public void OnLevelTwoArchersComeToTheCastleAndTheTentSoundsTheHorn()
    {
        Start(2);
        Run("click btLevel2", "click btHeavy", "tap -10 10", "tap 10 10");
        SpendEnemyBudget();
        // The archer button is still hidden here and shows only after the next 0.1 s wait.
        Assert.False(ui.btArcher.gameObject.activeSelf);
        Run("wait 0.1", "click btArcher");

        Warrior[] archers = Alive<Warrior>().Where(w => w.warriorFightType == EWarriorFightType.Archer).ToArray();
        StandAt(ui.frendlyCapsuleCastleArcher.GetComponentsInChildren<CapsuleCollider>(), archers);
        Assert.True(Playing(ui.tent.GetComponent<AudioSource>(), ui.clipHorn));
        Assert.False(ui.btArcher.gameObject.activeSelf);
    }

    [Fact]
    public void OnLevelFourTheFireBurnsTheUnitsInItsBoxUntilANewGame()
    {
        Start(4);
        Run("click btLevel4", "click btHeavy", "tap 200 50");
        Warrior inFire = Alive<Warrior>().Single();
        SpendEnemyBudget();
        // These three units stand outside the fire's box at a z of 1, so they must keep their full
        // 100 energy while the unit at 200 50 burns down with all the enemies.
        Run("tap 190 1", "tap 200 1", "tap 210 1");
        Assert.Equal("50", ui.txtGold.text);
        Run("wait 0.1", "click btFire");
        Assert.True(ui.fires.activeSelf);

        Assert.True(WaitUntil(() => inFire.energy <= 0 && Alive<EnemyWarrior>().Length == 0, 5));
        Assert.Equal(3, Alive<Warrior>().Count(w => w.energy == 100));
        // Starting the level again must hide the fires.
        Run("click btHome", "click btLevel4");
        Assert.False(ui.fires.activeSelf);
    }

    [Fact]
    public void OnLevelSixTheHornCallsTheMageAndCavalryAndTheCameraFliesToTheMage()
    {
        Start(6);
        Run("click btLevel6", "click btHeavy", "tap 390 1", "tap 410 1");
        SpendEnemyBudget();
        // The level camera is first moved past the mage, so the flight turns back to it.
        Run("tap 395 1", "tap 405 1", "drag -50 0", "wait 1.5", "release", "click btHorn");

        Warrior mage = Alive<Warrior>().Single(w => w.mageCamera != null);
        Assert.Equal(Where(ui.mageCapsuleCastle), Where(mage));
        StandAt(ui.frendlyCapsuleCastle.GetComponentsInChildren<CapsuleCollider>().Where(p => p != ui.mageCapsuleCastle),
            Alive<Warrior>().Where(w => w != mage && w.speed == ui.greenCalavary.speed));
        // Calling the horn hides camera 2, and the mage's own camera is expected to turn on within
        // 2 seconds.
        Assert.False(ui.cameras[2].gameObject.activeSelf);
        Assert.True(Playing(mage.audioSourceMage, ui.clipHorn));
        Assert.True(WaitUntil(() => mage.mageCamera.gameObject.activeSelf, 2));
        Assert.Null(Get("cameraMage"));
        // The battle clip follows the horn on the mage's source within 7 seconds.
        Assert.True(WaitUntil(() => Playing(mage.audioSourceMage, ui.clipBattle), 7));
    }

    [Fact]
    public void OnLevelEightTheWaterfallFloodsTheCrowdOnceTheMageReachesTheTent()
    {
        // The test raises level eight's enemy count to 40, stops the first enemies and moves every
        // enemy point to 600 0 30, so that more than 35 enemies crowd in one place before the
        // waterfall button shows.
        Start(8);
        ((List<LevelData>)Get("listLevelData"))[7].EnemyCount = 40;
        ui.listFirstEnemyWarrior.ForEach(e => e.speed = 0);
        ui.listCapsuleEnemy4.ForEach(p => p.transform.position = new Vector3(600, 0, 30));
        Run("click btLevel8");
        Assert.True(WaitUntil(() => ui.btWaterFall.gameObject.activeSelf, 4));
        EnemyWarrior[] crowd = Alive<EnemyWarrior>();
        Assert.True(crowd.Length > 35);

        Run("click btWaterFall");
        MageWarrior mage = Object.FindObjectsOfType<MageWarrior>().Single();
        // Once the mage reaches the tent, the tent is hidden, the water shows, the mage's camera
        // goes off and every cloned rock starts to fall.
        Assert.True(WaitUntil(() => !ui.tentLevel8.activeSelf, 7));
        Assert.True(ui.waterFallLevel8.activeSelf && ui.waterDynamicLevel8.activeSelf && !mage.camera.gameObject.activeSelf);
        Assert.All((List<GameObject>)Get("listCloneRocks"), rock => Assert.False(rock.GetComponent<Rigidbody>().isKinematic));
        Run("wait 0.5");
        // Half a second of water hurts each enemy but leaves it between 80 and 99.9 energy.
        Assert.All(crowd, e => Assert.InRange(e.energy, 80, 99.9f));

        // Only to save the ten seconds of the rise: the water at height 3 hits hard.
        ui.waterDynamicLevel8.transform.position = new Vector3(600, 2.999f, 20);
        Assert.True(WaitUntil(() => crowd.All(e => e.energy <= 0), 2));
    }

    [Fact]
    public void PromoButtonsOpenTheirAppsStorePages()
    {
        Start();
        // Each promo button opens its app's Play Store page, which the host logs as "opened:"
        // followed by the address.
        Assert.Contains("opened: https://play.google.com/store/apps/details?id=com.music.bomberman", Run("click btBomberman"));
        Assert.Contains("opened: https://play.google.com/store/apps/details?id=com.monster.war", Run("click btMonsterDefense"));
    }
}
