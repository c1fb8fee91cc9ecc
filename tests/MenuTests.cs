/*
 * Checks the menu and the play field through the console host's text commands ("click", "tap",
 * "drag", "wait", "escape") and then reads the game's objects through ui. Gold is read from
 * txtGold, so every unit placed or refused shows up as a change, or no change, in that text.
 * Saved() and a fresh Program on the same folder check that progress persists between starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu, the level choice, placing units, pause, the quit prompt, the camera pad, saves.</summary>
public class MenuTests : HostTest
{
    [Fact]
    public void StartShowsTheLevelPanelWithOnlyLevelOneOpen()
    {
        Start();

        Assert.True(ui.pnlLevel.activeSelf);
        // Only indices 1 to 7 show a lock, so the level at index 0 is the only open one.
        Assert.Equal(Enumerable.Range(1, 7), Enumerable.Range(1, 7).Where(i => ui.listLockImage[i].gameObject.activeSelf));
        Assert.False(ui.listLockImage[0].gameObject.activeSelf);
        // A fresh start saves (1, 0). The last test shows it becoming (2, 1) once level one is
        // won.
        Assert.Equal((1, 0), Saved());
        Assert.Equal(50, ui.progressRadialBehaviour.Value);
        Assert.True(ui.btBomberman.gameObject.activeSelf && ui.btMonsterDefense.gameObject.activeSelf);
    }

    [Fact]
    public void ALockedLevelIsRefusedAndLevelOneStarts()
    {
        Start();

        Run("click btLevel2");
        Assert.True(Playing(ui.audioSourceGame, ui.clipIncorrect));
        Assert.True(ui.pnlLevel.activeSelf);
        Assert.All(ui.levels, level => Assert.False(level.activeSelf));

        Run("click btLevel1");
        Assert.Equal("250", ui.txtGold.text);
        Assert.True(ui.levels[0].activeSelf);
        Assert.True(ui.light1.gameObject.activeSelf && !ui.light2.gameObject.activeSelf && !ui.light3.gameObject.activeSelf);
        Assert.Equal(1f, ui.simpleHealthBar.fill);
        Assert.Contains(ui.clips, clip => Playing(ui.pnlGame.GetComponent<AudioSource>(), clip));
        Assert.False(ui.pnlLevel.activeSelf);
    }

    [Fact]
    public void TappingPlacesTheChosenUnitWhereItMayStand()
    {
        Start();
        // Level one starts with 250 gold, and the heavy unit costs 100, leaving 150.
        Run("click btLevel1", "click btHeavy", "tap 5 20");
        Warrior heavy = Assert.Single(Alive<Warrior>());
        Assert.Equal("150", ui.txtGold.text);
        Assert.Equal(new Vector3(5, 0, 20).ToString(), heavy.transform.position.ToString());

        // Refused, each with the error sound and no gold spent.
        Assert.Contains("sound: incorrect", Run("click btArrow", "tap 0 80"));
        Assert.Contains("sound: incorrect", Run("click btHeavy", "tap 0 -2"));
        Assert.Equal("150", ui.txtGold.text);

        // The archer may stand on the gate at 0 -2 where the heavy was refused. It costs 120, so
        // 150 becomes 30, and it is raised to a height of 5.
        Run("click btArrow", "tap 0 -2");
        Warrior onGate = Alive<Warrior>().Single(w => w != heavy);
        Assert.True(onGate.IsOnGate && !onGate.IsOnTower);
        Assert.Equal(5, onGate.transform.position.y);
        Assert.Equal("30", ui.txtGold.text);

        // This refusal comes from the gold: 30 is below the 120 an archer costs. IsReward adds
        // 300, and 330 − 120 leaves the 210 checked below.
        Assert.Contains("sound: incorrect", Run("tap 30 10"));
        Assert.Equal(2, Alive<Warrior>().Length);
        ui.IsReward();
        Run("tap 30 10");
        Assert.Contains(Alive<Warrior>(), w => w.IsOnTower);
        Assert.Equal("210", ui.txtGold.text);
    }

    [Fact]
    public void HomePausesAndContinueResumesAndTheQuitPromptAsksFirst()
    {
        Start();
        Run("click btLevel1", "click btHome");
        Assert.True(ui.IsPause && ui.pnlLevel.activeSelf && ui.btContinue.gameObject.activeSelf);

        // No spawn tick runs while paused, and the interval starts again at the resume.
        Run("wait 4.5");
        Assert.Empty(Alive<EnemyWarrior>());
        Run("click btContinue");
        Assert.False(ui.IsPause || ui.pnlLevel.activeSelf || ui.btContinue.gameObject.activeSelf);
        // The first spawn is expected between 3 and 5 seconds after the resume, so the 3 s wait
        // must still show none.
        Run("wait 3");
        Assert.Empty(Alive<EnemyWarrior>());
        Assert.True(WaitUntil(() => Alive<EnemyWarrior>().Any(), 2));

        // The first escape pauses, and a second one opens the quit prompt. btNo closes the prompt
        // without quitting, while escape followed by btYes reaches Application.Quit.
        Run("escape");
        Assert.True(ui.IsPause && ui.pnlLevel.activeSelf && ui.btContinue.gameObject.activeSelf);
        Run("escape");
        Assert.True(ui.pnlMessage.activeSelf);
        Run("click btNo");
        Assert.False(ui.pnlMessage.activeSelf);
        Assert.False(Application.quitCalled);
        Assert.Contains("quit", Run("escape", "click btYes"));
    }

    [Fact]
    public void ThePadOrbitsTheCameraOnLevelOneAndMovesItAlongTheFieldOnLevelsThreeAndSeven()
    {
        Start(7);
        Run("click btLevel1");
        Transform camera = ui.GetCamera().transform, centre = ui.GetCapsuleCollider().transform;
        float radius = Vector3.Distance(camera.position, centre.position);
        // An orbit moves the camera sideways but keeps its distance to the capsule centre, to two
        // decimal places. After release it must not drift.
        Run("drag -50 0", "wait 0.5");
        Assert.True(Mathf.Abs(camera.position.x) > 1);
        Assert.Equal(radius, Vector3.Distance(camera.position, centre.position), 2);
        Run("release");
        Vector3 stopped = camera.position;
        Run("wait 0.2");
        Assert.Equal(stopped.ToString(), camera.position.ToString());

        foreach (string level in new[] { "btLevel3", "btLevel7" })
        {
            Run("click btHome", "click " + level);
            camera = ui.GetCamera().transform;
            float start = camera.position.z, end = ui.GetCapsuleCollider().transform.position.z;
            Run(level == "btLevel3" ? "drag -50 0" : "drag 0 50", "wait 0.3");
            // Dragging moves the camera along z toward the capsule, and it may end no further than
            // 5 past it.
            Assert.InRange(camera.position.z, start + 5, end + 5);
            Run(level == "btLevel3" ? "drag 50 0" : "drag 0 -50", "wait 1");
            // Dragging back returns it to its start, with up to 1.01 below the start allowed.
            Assert.InRange(camera.position.z, start - 1.01f, start);
            Run("release");
        }
    }

    [Fact]
    public void ProgressSavedByOneStartIsReadByTheNext()
    {
        Start();
        Run("click btLevel1");
        // With the enemy's gold at 0, level one counts as won within 0.1 s, which saves level two
        // as open and one level done.
        Set("enemyGold", 0);
        Run("wait 0.1");
        Assert.Equal((2, 1), Saved());

        // The new host reads the saved progress. Level two is unlocked, level one is marked done,
        // and level two starts with 330 gold.
        host = new Program(folder);
        Assert.False(ui.listLockImage[1].gameObject.activeSelf);
        Assert.True(ui.listOKImage[0].gameObject.activeSelf);
        Run("click btLevel2");
        Assert.Equal("330", ui.txtGold.text);
    }
}
