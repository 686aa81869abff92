/*
 * Drives a scripted stage through text commands such as turn, walk, space, click and wait, then
 * checks its objects, animator, sounds, shown labels and loaded scene. Each test builds its own
 * Stage, either bare through Play or brought to a set point through Opened or Killed, and feeds
 * commands in order, so each assertion sees the state left by every earlier command. Some tests
 * write stage fields directly between commands to set up a case, such as the torch level, the talk
 * lines or object positions.
 */
using System.IO;
using Novel;
using UnityEngine;
using Xunit;

/// <summary>The stage jobs, through the example's stage and its commands.</summary>
public class StageTests
{
    /// <summary>
    /// Creates a stage and runs the commands on it in order; with no commands the new stage is
    /// returned as built.
    /// </summary>
    static Stage Play(params string[] commands)
    {
        var s = new Stage();
        Run(s, commands);
        return s;
    }

    /// <summary>
    /// Runs each command through Stage.Run one after another, so each command acts on what the
    /// earlier ones left.
    /// </summary>
    static void Run(Stage s, params string[] commands)
    {
        foreach (var c in commands)
        {
            s.Run(c);
        }
    }

    // Presses the switch and talks through; the player faces forward again, the torch on.
    static Stage Opened() => Play("turn 90", "space", "wait 0.5", "space", "space", "space", "turn -90");

    // Sets the enemy off with the torch turned away, walks back and waits for it to kill.
    static Stage Killed()
    {
        var s = Opened();
        Run(s, "turn 180", "walk 0 8", "walk 0 -6");
        // Polls in 0.02 second steps, at most 1000 times (20 seconds in all), and stops at the
        // first step where the player is killed; the loop can also end with the player alive, so
        // the callers' asserts show whether death happened.
        for (int i = 0; i < 1000 && !s.playerMain.IsKilled(); i++)
        {
            s.Run("wait 0.02");
        }
        return s;
    }

    [Fact]
    public void ClickingStartPlaysThePrologue()
    {
        Play("click");
        Assert.Equal("wide/prologue", NovelSingleton.StatusManager.scenario);
        Assert.Equal("", NovelSingleton.StatusManager.label);
    }

    [Fact]
    public void SwitchShowsItsPromptWhileAimedAndSpaceThenLightsTheRoom()
    {
        // Space before aiming at the switch must leave the room dark; only after turn 90 does the
        // prompt show and space take effect.
        var s = Play("space");
        Assert.False(s.roomLights.activeSelf);
        s.Run("turn 90");
        Assert.True(s.prompt.activeSelf);
        s.Run("space");
        Assert.True(s.roomLights.activeSelf);
        Assert.True(s.switchSound.isPlaying);
        s.Run("turn -90");
        Assert.False(s.prompt.activeSelf);
    }

    [Fact]
    public void PressingTheSwitchRunsTheOpeningEvent()
    {
        // The walk right after pressing must leave the player at z 0 to three decimals.
        var s = Play("turn 90", "space", "walk 0 1");
        Assert.Equal(0, s.player.transform.position.z, 3);
        Assert.True(s.animator.GetBool("Yorokobi"));
        Assert.False(s.battery.activeSelf);
        // Half a second brings up the talk, three spaces page through to its end, and one short
        // wait lets the stage apply the event's end.
        Run(s, "wait 0.5", "space", "space", "space", "wait 0.02");
        Assert.Contains(s.teropp.text, Host.Labels);
        Assert.True(s.controller.enabled);
        Assert.True(s.lights.activeSelf);
        Assert.True(s.battery.activeSelf);
        Assert.Equal("walk", s.animator.runtimeAnimatorController.name);
        s.Run("wait 1");
        // With precision 1 the x values are compared rounded to one decimal, so she must have
        // moved at least about 0.05 from x 3.
        Assert.NotEqual(3, s.miyamori.transform.position.x, 1);
    }

    [Fact]
    public void TalkShowsSpeakerAndLineAndAdvancesOnSpace()
    {
        var s = Play("turn 90", "space", "wait 0.5");
        // Labels hold the speaker first, then the line.
        Assert.Equal(new[] { "Miyamori", "The lights are back!" }, Host.Labels);
        s.Run("space");
        Assert.Equal(new[] { "You", "Stay close to me." }, Host.Labels);
        Run(s, "space", "space");
        Assert.True(s.talk.IsEnd());
        Assert.DoesNotContain("Miyamori", Host.Labels);
    }

    [Fact]
    public void TalkShowsAnEmptyLineAsALineNotASpeaker()
    {
        var s = new Stage();
        // A string starting with # names the speaker; the empty last string must show as an empty
        // line under speaker A.
        s.talk.talks = new[] { "#A", "hi", "" };
        Run(s, "turn 90", "space", "wait 0.5");
        Assert.Equal(new[] { "A", "hi" }, Host.Labels);
        s.Run("space");
        Assert.Equal(new[] { "A", "" }, Host.Labels);
    }

    [Fact]
    public void CaptionShowsForItsTime()
    {
        var s = Opened();
        // The caption still shows at 2.9 seconds and is gone by 3.1, so its time lies between the
        // two.
        s.Run("wait 2.9");
        Assert.Contains(s.teropp.text, Host.Labels);
        s.Run("wait 0.2");
        Assert.DoesNotContain(s.teropp.text, Host.Labels);
    }

    [Fact]
    public void TorchDrainsToZeroWithTruncatedPercentageAndLightsOff()
    {
        var s = Opened();
        // 0.437 must show as 43%, cut off rather than rounded up to 44%.
        s.playerMain.enargy.enargy = 0.437f;
        s.Run("wait 0.02");
        Assert.Contains("43%", Host.Labels);
        Assert.True(s.lights.activeSelf);
        s.Run("wait 9");
        Assert.Equal(0, s.playerMain.GetEnargy());
        Assert.Contains("0%", Host.Labels);
        Assert.False(s.lights.activeSelf);
        Assert.Equal("denchi0", s.image.sprite.name);
    }

    [Fact]
    public void BatterySpriteFollowsEachThreshold()
    {
        var s = new Stage();
        // 0.049 and 0.05 sit either side of the first threshold; each level gets a 0.02 wait so
        // the stage can update the sprite.
        foreach (var (level, sprite) in new[] { (0.049f, "denchi0"), (0.05f, "denchi25"), (0.3f, "denchi50"), (0.6f, "denchi75"), (0.85f, "denchi100") })
        {
            s.playerMain.enargy.enargy = level;
            s.Run("wait 0.02");
            Assert.Equal(sprite, s.image.sprite.name);
        }
    }

    [Fact]
    public void ChargeStationRechargesAndRelightsTheTorch()
    {
        var s = Opened();
        s.playerMain.enargy.enargy = 0;
        // Four units along negative x reach the charge station, which must refill the torch from 0
        // to 1.
        s.Run("walk -4 0");
        Assert.Equal(1, s.playerMain.GetEnargy());
        Assert.True(s.lights.activeSelf);
    }

    [Fact]
    public void EnemyChasesOnceSetOffAndStopsWhileLit()
    {
        var s = Opened();
        s.Run("wait 1");
        // Before the player walks out, the enemy must stay at z 20 to three decimals.
        Assert.Equal(20, s.enemy.transform.position.z, 3);
        Run(s, "turn 180", "walk 0 8");
        float z = s.enemy.transform.position.z;
        s.Run("wait 1");
        // A drop of 2 in one second means a chase at about 2 units a second toward lower z.
        Assert.Equal(z - 2, s.enemy.transform.position.z, 1);

        // Lit not-entry receiver between enemy and camera, then its body.
        Run(s, "turn 180", "wait 0.1");
        z = s.enemy.transform.position.z;
        s.Run("wait 1");
        Assert.Equal(z, s.enemy.transform.position.z, 2);
        // Even after walking back 6 and waiting 3 seconds, the enemy must keep its z and the
        // player stay alive.
        Run(s, "walk 0 -6", "wait 3");
        z = s.enemy.transform.position.z;
        s.Run("wait 1");
        Assert.Equal(z, s.enemy.transform.position.z, 2);
        Assert.False(s.playerMain.IsKilled());
    }

    [Fact]
    public void NotEntryLitFromTheFarSideDoesNotStopTheEnemy()
    {
        var s = Opened();
        Run(s, "turn 180", "walk 0 8");
        // Moving the sign and beam to z 26 puts them on the enemy's far side, so the sign is lit
        // but the chase keeps its 2 units a second.
        s.notEntry.transform.position = new Vector3(0, 0, 26);
        s.beam.transform.position = new Vector3(0, 0, 26);
        float z = s.enemy.transform.position.z;
        s.Run("wait 1");
        Assert.True(s.notEntry.IsPlayerBeamed);
        Assert.Equal(z - 2, s.enemy.transform.position.z, 1);
    }

    [Fact]
    public void KillTriggerIgnoresAColliderWithoutPlayerMain()
    {
        var s = Play("walk 0 8");
        // A body with its own Rigidbody and Collider, placed on the enemy, sets off the kill
        // trigger without any player component.
        var box = new GameObject("box");
        box.transform.parent = s.enemy.transform;
        box.transform.position = s.enemy.transform.position;
        box.AddComponent<Rigidbody>();
        box.AddComponent<Collider>();
        var errors = new StringWriter();
        var stderr = System.Console.Error;
        // Console.Error is redirected so any error text written during the wait is caught and must
        // be empty.
        System.Console.SetError(errors);
        s.Run("wait 1");
        // Restored before the asserts, so a failing assert cannot leave the redirect in place.
        System.Console.SetError(stderr);
        Assert.True(s.killTrigger.IsHit);
        Assert.Equal("", errors.ToString());
        Assert.False(s.playerMain.IsKilled());
    }

    [Fact]
    public void DeathShowsGameOverAndLoadsItsScene()
    {
        var s = Killed();
        Assert.True(s.gameOver.activeSelf);
        Assert.False(s.controller.enabled);
        Assert.True(s.crash.isPlaying);
        Assert.False(s.bgm.isPlaying);
        // Counted from when Killed returns, the Game Over label appears between 0.7 and 0.9
        // seconds, and the scene loads between 3.1 and 3.3.
        s.Run("wait 0.7");
        Assert.DoesNotContain("Game Over", Host.Labels);
        s.Run("wait 0.2");
        Assert.Contains("Game Over", Host.Labels);
        s.Run("wait 2.2");
        Assert.Null(Application.loadedLevelName);
        s.Run("wait 0.2");
        Assert.Equal("gameover", Application.loadedLevelName);
    }

    [Fact]
    public void DeathPlaysTheCrashAndStopsTheMusicOnce()
    {
        var s = Killed();
        // Stopping the crash and restarting the music by hand, then waiting, checks that death
        // handling does not repeat them later.
        s.crash.Stop();
        s.bgm.Play();
        s.Run("wait 1");
        Assert.False(s.crash.isPlaying);
        Assert.True(s.bgm.isPlaying);
    }

    [Fact]
    public void MiyamoriFollowsFacingWhereSheWalksAndComesToRest()
    {
        var s = Opened();
        s.Run("wait 0.04");
        Assert.Equal(3, s.miyamoriBody.velocity.magnitude, 3);
        s.Run("walk 0 -6");
        var v = s.miyamoriBody.velocity;
        Assert.True(v.magnitude > 0);
        // A dot product above 0.99 of the speed keeps her facing within about 8 degrees of her
        // motion.
        Assert.Equal(v.magnitude, s.animator.GetFloat("Speed"), 3);
        Assert.True(Vector3.Dot(v, s.miyamori.transform.forward) > 0.99f * v.magnitude);
        s.Run("wait 3");
        Assert.Equal(0, s.animator.GetFloat("Speed"));
        Assert.True((s.miyamori.transform.position - new Vector3(-1.5f, 0, -7)).magnitude < 3);
    }

    [Fact]
    public void ExitLoadsTheNextScene()
    {
        // Four units is short of the exit and six in all is past it.
        var s = Play("walk 0 -4");
        Assert.Null(Application.loadedLevelName);
        s.Run("walk 0 -2");
        Assert.Equal("stage2", Application.loadedLevelName);
    }
}
