using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The enemy's spawn tick, fights, arrows, the castle, the win.</summary>
public class BattleTests : HostTest
{
    /// <summary>Leaves only the enemy prefab of that index, for a test that needs one kind.</summary>
    void OnlyEnemy(int index)
    {
        ui.listFirstEnemyWarrior = new List<EnemyWarrior> { ui.listFirstEnemyWarrior[index] };
    }

    [Fact]
    public void EachTickSpawnsEnemiesFromTheBudgetAndPaysTheIncome()
    {
        Start();
        Run("click btLevel1", "wait 3.5");
        Assert.Empty(Alive<EnemyWarrior>());

        Run("wait 0.7");
        EnemyWarrior enemy = Assert.Single(Alive<EnemyWarrior>());
        Assert.Equal("350", ui.txtGold.text);
        int left = (int)Get("enemyGold");
        Assert.InRange(left, 1850, 1900);
        Assert.Equal((int)(left / 2000f * 100), ui.progressRadialBehaviour.Value);
        Assert.True(enemy.transform.position.z < 95);
    }

    [Fact]
    public void AHeavyAndAnEnemyFightUntilOneDiesAndIsRemoved()
    {
        Start();
        OnlyEnemy(0);
        Run("click btLevel1", "click btHeavy", "tap 0 65");
        Warrior heavy = Alive<Warrior>().Single();

        Assert.True(WaitUntil(() => Alive<EnemyWarrior>().Any(), 5));
        EnemyWarrior enemy = Alive<EnemyWarrior>().Single();
        Assert.True(WaitUntil(() => heavy.energy <= 0 || enemy.energy <= 0, 20));
        BaseWarrior dead = heavy.energy <= 0 ? heavy : enemy;
        Assert.True(heavy.energy < 100 && enemy.energy < 100);
        Assert.DoesNotContain(dead, (IEnumerable<BaseWarrior>)Get(dead is Warrior ? "listWarrior" : "listEnemyWarrior"));

        Run("wait 3.1");
        Assert.True(dead == null);
    }

    [Fact]
    public void ArrowsHurtTheOtherSideOnly()
    {
        Start();
        OnlyEnemy(1);
        ui.listFirstEnemyWarrior[0].hit = 0;
        ui.listCapsuleEnemy1.ForEach(point => point.transform.position = new Vector3(0, 0, 95));
        Run("click btLevel1", "click btArrow", "tap 0 60");
        Warrior archer = Alive<Warrior>().Single();
        Assert.True(WaitUntil(() => Alive<EnemyWarrior>().Any(), 5));
        EnemyWarrior enemy = Alive<EnemyWarrior>().Single();

        // Each arrow leaves through its own archer, which it passes unhurt; an archer takes three
        // times the shooter's hit of 10.
        Assert.True(WaitUntil(() => enemy.energy < 100, 10));
        Assert.Equal(0, (100 - enemy.energy) % 30);
        Assert.Equal(100, archer.energy);

        enemy.hit = 10;
        Assert.True(WaitUntil(() => archer.energy < 100, 5));
    }

    [Fact]
    public void AnEnemyAtTheGateLowersTheCastleUntilTheGameIsLost()
    {
        Start();
        OnlyEnemy(0);
        ui.listFirstEnemyWarrior[0].hit = 250;
        ui.listCapsuleEnemy1.ForEach(point => point.transform.position = new Vector3(0, 0, 8));
        // A soldier passes over an archer on the gate, which only enemy archers may target.
        Run("click btLevel1", "click btArrow", "tap 0 -2");

        Assert.True(WaitUntil(() => ui.simpleHealthBar.fill < 1, 8));
        Assert.Equal(0.5f, ui.simpleHealthBar.fill);
        Assert.True(WaitUntil(() => ui.lblResult.text == "YOU LOST", 3));
        Assert.False(ui.pnlLevel.activeSelf);

        Run("wait 3.1");
        Assert.True(ui.pnlLevel.activeSelf);
        Assert.False(ui.btContinue.gameObject.activeSelf);
        Assert.Equal((1, 0), Saved());

        // The soldiers left at the gate are gone before the new game's first frame.
        Run("click btLevel1");
        Assert.Equal(1f, ui.simpleHealthBar.fill);
    }

    [Fact]
    public void WithTheBudgetSpentAndNoEnemyLeftTheLevelIsWonAndTheNextUnlocked()
    {
        Start();
        OnlyEnemy(0);
        Run("click btLevel1");
        Assert.True(WaitUntil(() => Alive<EnemyWarrior>().Any(), 5));
        Set("enemyGold", 0);
        Run("wait 0.2");
        Assert.Equal("", ui.lblResult.text);

        ui.FireDamage(100, -100, 100, 0, 100);
        Assert.True(WaitUntil(() => ui.lblResult.text == "YOU WIN", 1));
        Assert.Equal((2, 1), Saved());
        Assert.False(ui.listLockImage[1].gameObject.activeSelf);
        Assert.True(ui.listOKImage[0].gameObject.activeSelf);

        Run("wait 3.1");
        Assert.True(ui.pnlLevel.activeSelf);
        Assert.False(ui.btContinue.gameObject.activeSelf);

        // Winning a level below the highest open one advances nothing.
        Run("click btLevel1");
        Set("enemyGold", 0);
        Assert.True(WaitUntil(() => ui.lblResult.text == "YOU WIN", 1));
        Assert.Equal((2, 1), Saved());
    }
}
