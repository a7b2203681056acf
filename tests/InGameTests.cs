/*
 * Plays the InGame scene through Example commands and checks the returned status line, the saved
 * PlayerPrefs and the scene objects. Climb, ClimbTo and StepOff turn what Example.Ahead lists
 * about the coming stairs into key strings. That way a test reaches a coin, an enemy or a fall by
 * what lies ahead rather than by fixed keys.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// What the InGame scene does, from "play" on the Main scene, through the example host.
public class InGameTests
{
    public InGameTests()
    {
        Example.Start();
        // Seeded after Example.Start and before any play, so each run draws the same random
        // sequence.
        UnityEngine.Random.InitState(7);
    }

    static GameManager GM { get { return GameManager.Instance; } }
    static Transform Player { get { return GameObject.Find("Player").transform; } }
    static string Texture() { return Player.FindChild("Quad").GetComponent<Renderer>().material.mainTexture.name; }

    // Taps the keys that climb the next stairs, six at most a line, kicking enemies unless told not to.
    static string Climb(int steps, bool kick = true)
    {
        string status = "";
        while (steps > 0)
        {
            // A positive x scale counts as facing right. This copy is updated for each planned
            // stair because the keys are sent only after the loop.
            bool right = Player.localScale.x > 0;
            string keys = "";
            foreach (string stair in Example.Ahead().Split(' ').Take(Math.Min(steps, 6)))
            {
                // A stair on the other side needs a turn (','), even with an enemy on it;
                // otherwise '/' kicks a marked enemy and '.' steps. Facing right, "R L! R$" gives
                // ".,,".
                keys += (stair[0] == 'R') != right ? "," : stair.Contains('!') && kick ? "/" : ".";
                right = stair[0] == 'R';
            }
            // One key per stair; if Ahead lists fewer stairs than asked, the next pass sends the
            // rest. Ten steps go as six keys, then four.
            steps -= keys.Length;
            status = Example.Command(keys);
        }
        return status;
    }

    // Climbs onto the first stair ahead that shows the mark ($ coin, ! enemy).
    static string ClimbTo(char mark, bool kick = true)
    {
        int i;
        while ((i = Array.FindIndex(Example.Ahead().Split(' '), stair => stair.IndexOf(mark) > 0)) < 0) Climb(4);
        return Climb(i + 1, kick);
    }

    // Steps to the side where the next stair is not, then waits for the fall.
    static string StepOff()
    {
        // If the next stair lies the way the ninja faces, ',' turns away from it; otherwise '.'
        // steps on the empty side.
        Example.Command((Example.Ahead()[0] == 'R') == (Player.localScale.x > 0) ? "," : ".");
        return Example.Command("wait 3");
    }

    [Fact]
    public void RunStartsWithEighteenStairsUpAndToTheSide()
    {
        Example.Command("play");
        Vector3[] stairs = Host.Objects().Where(go => go.name.StartsWith("Stair")).Select(go => go.transform.position).OrderBy(p => p.y).ToArray();
        // Sorted by height, these are the lowest stair plus eighteen above it, each one up and one
        // across from the one below. The first two go right, to x 1 and then 2.
        Assert.Equal(19, stairs.Length);
        Assert.Equal((1f, 2f), (stairs[1].x, stairs[2].x));
        Assert.All(Enumerable.Range(1, 18), i => Assert.Equal((1f, 1f), (stairs[i].y - stairs[i - 1].y, Math.Abs(stairs[i].x - stairs[i - 1].x))));
        Assert.All(Host.Objects().Where(go => go.GetComponent<Coin>() != null), coin => Assert.True(coin.transform.position.y > 10));
        Assert.DoesNotContain(Host.Objects(), go => go.name.StartsWith("EnemyNormal") || go.name.StartsWith("EnemyGold"));
        // Ten coins from the first-launch save and an empty ring.
        Assert.Contains("score 0 high 0 | coins 10 run 0 | ring 0.00 PLAY", Example.Command("wait 2.5"));
        Assert.Equal("(-1.00, 1.20, -10.00)", GM.mainCamera.transform.position.ToString());
    }

    [Fact]
    public void StepsAndTurnsClimbOneStairAndCountTheScore()
    {
        // HighScore is set only after play, so the run began with high 0. The label still reads 0
        // at score 1 and reads 2 at score 2.
        PlayerPrefs.SetInt("Exp0", 3);
        Example.Command("play");
        PlayerPrefs.SetInt("HighScore", 2);
        SingletonBase<PublicValue>.Inst.highScore = 2;
        Assert.Contains("score 1 high 0", Climb(1));
        Assert.Equal((1f, 1f), (Player.position.x, Player.position.y));
        Assert.Matches("^Ninja/ninja0[0-2]_$", Texture());
        Example.Command("wait 0.2");
        Assert.Matches("^Ninja/ninja0[0-2]$", Texture());
        // A half-full ring drops to about 0.4 after one step.
        GM.timeCircle.fillAmount = 0.5f;
        Assert.Contains("score 2 high 2", Climb(1));
        Assert.InRange(GM.timeCircle.fillAmount, 0.4f, 0.41f);
        for (int i = 0; i < 6; i++)
        {
            float x = Player.position.x;
            Climb(1);
            Assert.Equal(Math.Sign(Player.position.x - x), Math.Sign(Player.localScale.x));
        }
        Assert.Equal((8, 5), (PlayerPrefs.GetInt("HighScore"), PlayerPrefs.GetInt("Exp0")));
    }

    [Fact]
    public void CoinOnAStairIsPickedUpAndCountedOnce()
    {
        Example.Command("play");
        ClimbTo('$');
        Assert.DoesNotContain(Host.Objects(), go => go.GetComponent<Coin>() != null && HostPhysics.Near(go.transform.position, Player.position));
        Assert.Contains("coins 11(+1) run 1", Example.Command("wait 1"));
        Assert.Equal(11, PlayerPrefs.GetInt("CoinNum"));
    }

    [Fact]
    public void KickKnocksTheEnemyOffAndPaysOrEndsTheRunWhenMissed()
    {
        Example.Command("play");
        ClimbTo('!');
        GameObject enemy = SingletonBase<PublicValue>.Inst.colliderEnemy;
        Transform body = enemy.transform.FindChild("EnemyNormal") ?? enemy.transform.FindChild("EnemyGold");
        Assert.True(!body.GetComponent<BoxCollider>().enabled && body.GetComponent<Rigidbody>().useGravity);
        Assert.Contains(body.GetComponent<Renderer>().sharedMaterial.name, new[] { "enemy2", "enemy5" });
        string status = Example.Command("wait 1");
        // The run goes on and its coin count is above 0, so the kick paid.
        Assert.Contains("PLAY", status);
        Assert.DoesNotContain("run 0", status);
        Climb(10);
        Assert.True(enemy == null);

        Example.Start();
        Example.Command("play");
        // The opening stairs carry no enemy, so a kick on the first one misses and ends the run.
        Assert.Contains("GAMEOVER", Example.Command("/"));
    }

    [Fact]
    public void EnemyHitWithoutAKickEndsTheRunInSlowMotion()
    {
        Example.Command("play");
        Assert.Contains("GAMEOVER", ClimbTo('!', false));
        Assert.Equal("Ninja/ninja0_death", Texture());
        Assert.Contains(Host.Objects(), go => go.name == "Blood(Clone)");
        Assert.True(Player.GetComponent<BoxCollider>().isTrigger);
        // The hit slows time to 0.2, and it is back at 1 after a 0.3 wait.
        Assert.Equal(0.2f, Time.timeScale);
        Example.Command("wait 0.3");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TimeRingGrowsWithTheScoreWarnsAndEndsTheRun()
    {
        Example.Command("play");
        Assert.Contains("ring 0.00 PLAY", Example.Command("wait 1"));
        Climb(10);
        // Taken right after the climb, so the tween checks follow the stair the ninja stands on.
        GameObject cube = SingletonBase<PublicValue>.Inst.currentCube;
        Example.Command("wait 2.5");
        Assert.InRange(GM.timeCircle.fillAmount, 0.5f, 0.75f);
        Assert.Equal(UITweener.Style.PingPong, cube.GetComponent<TweenPosition>().style);
        Assert.True(GM.timeTextSprite.GetComponent<TweenColor>() == null);
        Example.Command("wait 1.2");
        Assert.Equal(Color.red, GM.timeTextSprite.GetComponent<TweenColor>().to);
        Assert.Contains("ring 1.00 GAMEOVER", Example.Command("wait 1.5"));
        Example.Command("wait 0.6");
        Assert.InRange(cube.transform.localPosition.y, -5.21f, -5.19f);
    }

    [Fact]
    public void SteppingWhereNoStairIsMakesTheNinjaFall()
    {
        Example.Command("play");
        // The first stair lies to the right, so ',' turns the ninja and steps onto nothing.
        Assert.Contains("GAMEOVER", Example.Command(","));
        Assert.True(Player.GetComponent<Rigidbody>().velocity.y < -0.5f && Player.GetComponent<BoxCollider>().isTrigger);
        Example.Command("wait 0.3");
        Assert.Equal("Ninja/ninja0_fall", Texture());
    }

    [Fact]
    public void StairsAndBackgroundRecycleAroundTheNinja()
    {
        Example.Command("play");
        Climb(30);
        float[] ys = Host.Objects().Where(go => go.name.StartsWith("Stair")).Select(go => go.transform.position.y).ToArray();
        Assert.Equal(19, ys.Length);
        // After 30 steps the ninja is at height 30 and the 19 stairs span 22 to 40, eight below
        // and ten above. Passed stairs are moved up, not added.
        Assert.Equal((22f, 40f), (ys.Min(), ys.Max()));
        Vector3 bottom = GameObject.Find("TriggerBottom").transform.position;
        Assert.All(Host.Objects().Where(go => go.name.StartsWith("Bg")).Select(go => go.transform.position),
            p => Assert.True(p.y >= bottom.y && p.y < bottom.y + 18 && Math.Abs(p.x - bottom.x) <= 7.5f));
    }

    [Fact]
    public void FallAfterThirtyOffersRebornOnceThenTheRunEnds()
    {
        Example.Command("play");
        Climb(31);
        Assert.Contains("popup: Watch an ad to go on from here?", StepOff());
        string status = Example.Command("cancel");
        // Declining shows the double-coins offer exactly when this run earned coins.
        Assert.True(status.Contains("popup: Watch an ad to double") == (GM.getCoinLabel.text != "0"));

        Example.Start();
        Example.Command("play");
        Climb(31);
        StepOff();
        // Accepting sets the run back to READY with an empty ring and puts the ninja on the
        // current stair with a solid collider again.
        Assert.Contains("ring 0.00 READY", Example.Command("ok"));
        Assert.DoesNotContain("turned", Example.Command("wait 1"));
        Assert.Equal(SingletonBase<PublicValue>.Inst.currentCubePos, Player.localPosition);
        Assert.False(Player.GetComponent<BoxCollider>().isTrigger);
        Climb(1);
        status = StepOff();
        Assert.True(status.Contains("popup: Watch an ad to double") == (GM.getCoinLabel.text != "0"));
        Assert.True(GM.isReborn);
    }

    [Fact]
    public void DoubleCoinsAfterTheAdOrJustTheGameOverPanel()
    {
        Example.Command("play");
        ClimbTo('$');
        Assert.Contains("popup: Watch an ad to double this run's coins?", StepOff());
        Assert.Contains("coins 12(+2) run 2", Example.Command("ok"));
        Assert.Equal(12, PlayerPrefs.GetInt("CoinNum"));
        Assert.Contains("game over: level 1", Example.Command("wait 1"));
    }

    [Fact]
    public void GameOverPanelShowsLevelTicketsAndButtons()
    {
        // Exp0 4 plus one stair fills level 1's bar. GateNum 1 leaves no ticket after play, so
        // replay is off and the next ticket is under ten minutes away.
        PlayerPrefs.SetInt("Exp0", 4);
        PlayerPrefs.SetInt("GateNum", 1);
        Example.Command("play");
        Climb(1);
        Assert.Contains("game over: level 1 exp 1.00, tickets 0 9:5", StepOff());
        Assert.Contains("buttons: replay(off) home upgrade", Example.Status());

        // At level 10 the panel reads MAX and lists no upgrade button; five tickets become four on
        // play, so replay is on.
        PlayerPrefs.SetInt("Level0", 10);
        PlayerPrefs.SetInt("GateNum", 5);
        Example.Command("home");
        Example.Command("play");
        Assert.Contains("game over: level MAX exp 1.00, tickets 4 9:5", StepOff());
        Assert.Contains("buttons: replay home |", Example.Status());
    }

    [Fact]
    public void ReplayHomeAndUpgradeLeaveTheGameOverPanel()
    {
        PlayerPrefs.SetInt("Exp0", 5);
        Example.Command("play");
        StepOff();
        Assert.Contains("InGame | score 0", Example.Command("replay"));
        // Five tickets, less one for play and one for replay.
        Assert.Equal(3, PlayerPrefs.GetInt("GateNum"));
        StepOff();
        Assert.Contains("curtain -330", Example.Command("home"));
        Example.Command("play");
        StepOff();
        Assert.Contains("curtain 370, info", Example.Command("upgrade"));
    }

    [Fact]
    public void BackKeyInGameAsksToGoHome()
    {
        Example.Command("play");
        Assert.Contains("popup: Leave this run and go home?", Example.Command("back"));
        Assert.Contains("InGame", Example.Command("cancel"));
        Example.Command("back");
        // Going home by the back key records the SIMPLE case, with which Main skips its intro.
        Assert.Contains("Main | high 0", Example.Command("ok"));
        Assert.Equal(BackHomeCase.SIMPLE, PublicValue.Inst.backHomeCase);
    }
}
