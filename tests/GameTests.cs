/*
 * Plays the example level frame by frame through Level.Step and checks the intro fade, countdown,
 * time-out, running, jumping and exit against Level's static fields. The constructor reloads the
 * level before each test, since xunit makes a new instance per test and Engine.Load clears the
 * shared objects. Play turns seconds into frames at 60 per second.
 */
using UnityEngine;
using Xunit;

// Each test loads the example's level and plays it through its frame loop; the level is static,
// so the tests stay in this one class, which xunit runs one test after another.
public class GameTests
{
    public GameTests()
    {
        Level.Load();
    }

    private static void Play(float seconds, string keys = "")
    {
        // Rounding makes 1.4 s exactly 84 frames; once Engine.quit is set no more frames run, so
        // Time.time stops where the game quit.
        for (int i = 0; i < System.Math.Round(seconds * 60f) && !Engine.quit; i++)
        {
            Level.Step(keys);
        }
    }

    [Fact]
    public void IntroShowsThenFadesOutBeforeTheMainTrackPlays()
    {
        Play(1.4f);
        Assert.Equal(1f, Level.gameManager.IntroCanvasGroup.alpha);
        Play(0.5f);
        // Between 1.4 and 1.9 s the intro is mid-fade and the main track has not started; by 2.6 s
        // both have changed.
        Assert.InRange(Level.gameManager.IntroCanvasGroup.alpha, 0.1f, 0.9f);
        Assert.False(Level.main.isPlaying);
        Play(0.7f);
        Assert.Equal(0f, Level.gameManager.IntroCanvasGroup.alpha);
        Assert.True(Level.main.isPlaying);
    }

    [Fact]
    public void CountdownStartsAtTwelveAndRoundsUp()
    {
        Play(1f / 60f);
        Assert.Equal("Time: 12", Level.gameManager.timerText.text);
        // About 2.52 s in, 12 - 2.52 = 9.48 seconds remain, which rounds up to 10.
        Play(2.5f);
        Assert.Equal("Time: 10", Level.gameManager.timerText.text);
    }

    [Fact]
    public void TimeOutStopsMainPlaysFailShowsGameOverAndQuits()
    {
        Play(11.9f);
        Assert.True(Level.main.isPlaying);
        Play(0.2f);
        Assert.False(Level.main.isPlaying);
        Assert.True(Level.fail.isPlaying);
        Play(1.1f);
        Assert.Equal(1f, Level.gameManager.gameOverCanvasGroup.alpha);
        // The game quits near 15 s, so Time.time stays about there although 5 more seconds are
        // asked for.
        Play(5f);
        Assert.InRange(Time.time, 14.9f, 15.2f);
        Assert.False(Level.win.isPlaying);
    }

    [Fact]
    public void RunMovesAndTurnsThePlayer()
    {
        Transform t = Level.player.transform;
        Play(1f, "right");
        // One second at 60 frames lands near 5, a speed of 5 units a second; the scale of 2 turns
        // to -2 when running left.
        Assert.InRange(t.position.x, 4.9f, 5.1f);
        Assert.Equal(2f, t.localScale.x);
        Assert.Equal(1f, Level.player.GetComponent<Animator>().GetFloat("speed"));
        Play(0.5f, "left");
        Assert.InRange(t.position.x, 2.4f, 2.6f);
        Assert.Equal(-2f, t.localScale.x);
    }

    [Fact]
    public void JumpLiftsThePlayerOnlyFromTheGround()
    {
        Animator animator = Level.player.GetComponent<Animator>();
        Rigidbody2D body = Level.player.GetComponent<Rigidbody2D>();
        Play(0.1f);
        Level.Step("jump");
        Play(0.2f);
        Assert.True(Level.player.transform.position.y > 0.5f);
        Assert.False(animator.GetBool("IsGrounded"));
        float rising = body.velocity.y;
        // In the air the key must not push the body up again, so its vertical speed only falls.
        Level.Step("jump");
        Assert.True(body.velocity.y < rising);
        Play(1f);
        Assert.True(animator.GetBool("IsGrounded"));
        Level.Step("jump");
        Play(0.2f);
        Assert.True(Level.player.transform.position.y > 0.5f);
    }

    [Fact]
    public void ReachingTheExitPlaysWinShowsTheExitImageAndQuits()
    {
        Play(8f);
        // From x 0, 2.7 s at 5 a second ends at 13.5, short of 14 where the exit trigger starts;
        // 0.2 s more reaches 14.5.
        Play(2.7f, "right");
        Assert.True(Level.main.isPlaying);
        Play(0.2f, "right");
        Assert.True(Level.win.isPlaying);
        Assert.False(Level.main.isPlaying);
        Play(5f, "right");
        Assert.InRange(Time.time, 14.7f, 15f);
        Assert.False(Level.fail.isPlaying);
        Assert.Equal(1f, Level.exit.exitBackgroundImageCanvasGroup.alpha);
        Assert.Equal(0f, Level.gameManager.gameOverCanvasGroup.alpha);
        // Level never sets exit.gameManager, so this checks the exit script got the level's one
        // GameManager itself.
        Assert.Same(Level.gameManager, Level.exit.gameManager);
    }

    [Fact]
    public void ExitIsIgnoredAfterTheTimeOut()
    {
        Play(12.1f);
        // Moved to 13.5, 0.5 s of running ends near 16, past the whole exit box.
        Level.player.transform.position.x = 13.5f;
        Play(0.5f, "right");
        Assert.True(Level.player.transform.position.x > 15f);
        Assert.False(Level.win.isPlaying);
        Assert.Equal(0f, Level.exit.exitBackgroundImageCanvasGroup.alpha);
    }

    [Fact]
    public void PlayAudioLosePlaysFailAndOtherWordsOnlyStopMain()
    {
        Play(3f);
        Assert.True(Level.main.isPlaying);
        Level.gameManager.PlayAudio("other");
        Assert.False(Level.main.isPlaying || Level.fail.isPlaying || Level.win.isPlaying);
        Level.gameManager.PlayAudio("lose");
        Assert.True(Level.fail.isPlaying);
    }
}
