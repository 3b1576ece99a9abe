/*
 * Tests that drive the game through Play's helpers: Player.Begin starts it, Do feeds script lines
 * (call, scene, down/move/up, wait), and asserts read GameManager, Control, named scene objects,
 * PlayerPrefs and the captured console Log. Play's constructor gives every test fresh PlayerPrefs,
 * time scale 1, a released pointer and an empty Engine.errors, and Dispose fails the test if any
 * error was recorded. Tests run one at a time because they share that static state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that the features rest on, each group through the scripts as the Level and Shop
/// scenes join them.</summary>
public class RuleTests : Play
{
    [Fact]
    public void ChosenModeComesBackAtTheNextStart()
    {
        Player.Begin();
        // The array order must match the index passed to StartLevelPressed: index 0 is classic
        // through 3 for memoryMode.
        GameMode[] modes = { GameMode.classic, GameMode.timeMode, GameMode.windMode, GameMode.memoryMode };
        for (int index = 0; index < modes.Length; index++)
        {
            // Reloading the Level scene after choosing must keep the chosen mode in curMode.
            Do($"call ModeMenu StartLevelPressed {index}", "scene Level");
            Assert.Equal(modes[index], Gm.curMode);
        }
    }

    [Fact]
    public void PatternChangesEveryFiveHitsAlsoAfterACircleAndANewRound()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        TargetData piece = Find<TargetData>("Piece1");
        // Four hits on the same piece leave the pattern as it was and the fifth switches it, so
        // each call checks the boundary exactly.
        void Hits(TargetMoving before, TargetMoving after)
        {
            for (int i = 0; i < 4; i++) piece.OnTargeted();
            Assert.Equal(before, Gm.curMoving);
            piece.OnTargeted();
            Assert.Equal(after, Gm.curMoving);
        }
        // Measures the target's horizontal speed from its x drift over 0.1 s of game time.
        float Speed()
        {
            float x = Gm.currentTarget.position.x;
            Do("wait 0.1");
            return Math.Abs(Gm.currentTarget.position.x - x) / 0.1f;
        }
        Hits(TargetMoving.wait, TargetMoving.horizontal);
        float first = Speed();
        Hits(TargetMoving.horizontal, TargetMoving.vertical);
        Hits(TargetMoving.vertical, TargetMoving.cross);
        Hits(TargetMoving.cross, TargetMoving.circle);
        // Lets the circle pattern run before the next hits, so its motion is crossed once before
        // it changes.
        Do("wait 3");
        Hits(TargetMoving.circle, TargetMoving.horizontal);
        // The second horizontal pass must be 1.2 times as fast as the first, compared to one
        // decimal place.
        Assert.Equal(first * 1.2f, Speed(), 1);
        // A reload starts the cycle again at wait.
        Do("call ModeMenu ReloadPressed");
        Hits(TargetMoving.wait, TargetMoving.horizontal);
    }

    [Fact]
    public void SidewaysDragNeverTurnsTheArrowPastMaxAngle()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        // Both drags go 500 pixels from 540, well past the 192 pixels that turn the arrow by
        // maxAngle, one to each side, so the sign picks left or right.
        foreach (float x in new[] { 40f, 1040f })
        {
            ArrowData arrow = Controller.curArrow;
            Do("down 540 300", $"move {x} 300");
            Assert.Equal(Math.Sign(x - 540f) * Controller.maxAngle, Turn(arrow), 1);
            // The upward move puts the arrow in flight, yet its turn must stay clamped.
            Do($"move {x} 500");
            Assert.Contains(arrow, Gm.activeArrows);
            Assert.Equal(Math.Sign(x - 540f) * Controller.maxAngle, Turn(arrow), 1);
            // The wait lets the next arrow become curArrow before the loop reads it again.
            Do("up", "wait 0.5");
        }
    }

    [Fact]
    public void ContinueCostDoublesToNinetyNineAndTooFewKeysChangeNothing()
    {
        PlayerPrefs.SetInt("CurKeys", 1000);
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        int keys = 1000;
        // Each continue doubles the cost until it reaches 99 and then stays there.
        foreach (int cost in new[] { 5, 10, 20, 40, 80, 99, 99 })
        {
            Gm.OnMissed();
            // Number2 shows the ones digit of the cost, so 5 gives white5 and 10 gives white0.
            Assert.Equal("white" + cost % 10, Find<Image>("Number2").sprite.name);
            Do("call Canvas PressContinue");
            // The running total is updated inside the assert: 1000 minus 5, 10, 20, 40, 80, 99 and
            // 99 ends at 647.
            Assert.Equal(keys -= cost, PlayerPrefs.GetInt("CurKeys"));
        }
        // With 98 keys the cost of 99 can't be paid, so keys, the open panel and the stopped game
        // must all stay as they are.
        PlayerPrefs.SetInt("CurKeys", 98);
        Gm.OnMissed();
        Do("call Canvas PressContinue");
        Assert.Equal(98, PlayerPrefs.GetInt("CurKeys"));
        Assert.True(Gm.continuePanel.activeSelf);
        Assert.False(Gm.gameMode);
    }

    [Fact]
    public void DailyGiftOnceADayAgainOnAnotherDayThenTheButtonTogglesSound()
    {
        // Setting lastDay to yesterday makes today's gift available.
        PlayerPrefs.SetString("lastDay", DateTime.Now.AddDays(-1).ToString());
        Player.Begin();
        Do("call Canvas Gift");
        Assert.Equal(5, PlayerPrefs.GetInt("CurKeys"));
        DateTime now = DateTime.Now;
        var left = Find<TimeToGift>("GiftTime");
        // char2 and char4 show the ones digits of the hours and minutes left in the day; at 14:37
        // that is 23-14=9 and 59-37=22, giving 92.
        Assert.Equal((23 - now.Hour) % 10 + "" + (59 - now.Minute) % 10, left.char2.sprite.name + left.char4.sprite.name);
        // A second Gift call on the same day gives no keys; the press instead sets SoundOn to 0
        // and the countdown stays shown.
        Do("scene Level", "call Canvas Gift");
        Assert.Equal(5, PlayerPrefs.GetInt("CurKeys"));
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
        Assert.True(GameObject.Find("GiftTime").activeSelf);

        // A tap at the Menu centre on the same day gives nothing; once lastDay is yesterday again,
        // the same tap adds another 5.
        Do("scene Menu", "down 540 960", "up");
        Assert.Equal(5, PlayerPrefs.GetInt("CurKeys"));
        PlayerPrefs.SetString("lastDay", DateTime.Now.AddDays(-1).ToString());
        Do("scene Menu", "down 540 960", "up");
        Assert.Equal(10, PlayerPrefs.GetInt("CurKeys"));
    }

    [Fact]
    public void TimeModeChosenAfterAFinishedTimeRoundRunsItsTwentySeconds()
    {
        Player.Begin();
        // 20.5 s after a time round starts, the round has ended.
        Do("call ModeMenu StartLevelPressed 1", "wait 20.5");
        Assert.False(Gm.gameMode);
        // Starting the mode again must reset the clock, so 19.5 s in it still runs with 0.1 to 1 s
        // left.
        Do("call ModeMenu MenuPressed", "call ModeMenu StartLevelPressed 1", "wait 19.5");
        Assert.True(Gm.gameMode);
        Assert.InRange(Gm.leftTime, 0.1f, 1f);
    }

    [Fact]
    public void NewBestIsStoredAndReportedUnderTheModesLeaderboardALowerScoreIsNot()
    {
        Player.Begin();
        string[] bests = { "practiceBest", "challengeBest", "windBest", "memoryBest" };
        string[] boards =
        {
            GPGSIds.leaderboard_the_best_practice_mode, GPGSIds.leaderboard_the_best_time_challenge_mode,
            GPGSIds.leaderboard_the_best_wind_mode, GPGSIds.leaderboard_the_best_memory_mode,
        };
        // Modes, best keys and leaderboards share one index order.
        for (int mode = 0; mode < 4; mode++)
        {
            // Each mode plays a high score, then a lower 2, and Skip ends each round.
            foreach (int score in new[] { 4 + mode, 2 })
            {
                Do($"call ModeMenu StartLevelPressed {mode}");
                Gm.AddScore(score);
                Do("call Canvas Skip");
            }
            Assert.Equal(4 + mode, PlayerPrefs.GetInt(bests[mode]));
            // Reports are read from console output captured by Play; the lower 2 must never be
            // reported in any mode.
            Assert.Contains($"Social: score {4 + mode} reported to {boards[mode]}", Log);
            Assert.DoesNotContain($"Social: score 2 reported", Log);
        }
    }

    [Fact]
    public void MemoryHitBlinksTheHiddenTarget()
    {
        Player.Begin();
        // Mode 3 is memory; after 2 s the target's rend1 is fully hidden.
        Do("call ModeMenu StartLevelPressed 3", "wait 2");
        TargetBlinder blinder = Gm.currentTarget.GetComponent<TargetBlinder>();
        Assert.Equal(0f, blinder.rend1.color.a);
        Find<TargetData>("Piece3").OnTargeted();
        Do("wait 0.1");
        // 0.1 s after a hit, the hidden target shows partly again.
        Assert.InRange(blinder.rend1.color.a, 0.5f, 0.9f);
    }

    [Fact]
    public void ShopBuysALockedItemOnlyWithEnoughKeysAndItIsThenTheCurrentSkin()
    {
        // 99 keys are not enough for T3, so the first purchase changes neither keys nor skin.
        PlayerPrefs.SetInt("CurKeys", 99);
        Player.Begin();
        Do("call Canvas OpenShop", "call T3 BuyPressed");
        Assert.Equal(99, PlayerPrefs.GetInt("CurKeys"));
        Assert.Equal("T1", PlayerPrefs.GetString("curTarget", "T1"));
        // After AddCoins the same purchase succeeds and leaves 499 keys.
        Do("call TargetList AddCoins", "call T3 BuyPressed");
        Assert.Equal(499, PlayerPrefs.GetInt("CurKeys"));
        var keys = Find<TextContainer>("Keys");
        Assert.Equal("499", keys.char2.text + keys.char3.text + keys.char4.text);
        Assert.Equal("T3", PlayerPrefs.GetString("curTarget"));
        Assert.Equal(1, PlayerPrefs.GetInt("T3"));
        Do("call TargetList BackPressed");
        // Back in Level the target shows the bought skin.
        Assert.Equal("T3", Gm.currentTarget.GetComponent<TargetBlinder>().rend2.sprite.name);
    }

    [Fact]
    public void NumberDisplaysAlignDigitsBlankLeadingSlotsAndCapAt9999()
    {
        Player.Begin();
        // Keeps only slots with alpha above zero, so blank slots drop out.
        Sprite[] Shown(params Image[] slots) => slots.Where(s => s.color.a > 0f).Select(s => s.sprite).ToArray();
        ScoreInfoConverter left = Gm.scorePractice, right = Gm.bestScoreModel;
        // scorePractice fills from the left: 42 sits in char1 and char2 and char3 is hidden.
        left.SetInteger(42);
        Assert.Equal(new[] { "4", "2" }, Shown(left.char1, left.char2, left.char3, left.char4).Select(s => s.name));
        Assert.Equal(0f, left.char3.color.a);
        // bestScoreModel leaves char1 blank and centres the digits, centerSocket lying halfway
        // between char3 and char4 to three places.
        right.SetInteger(42);
        Assert.Equal(new[] { "4", "2" }, Shown(right.char1, right.char2, right.char3, right.char4).Select(s => s.name));
        Assert.Equal(0f, right.char1.color.a);
        Assert.Equal(right.centerSocket.position.x, (right.char3.transform.position.x + right.char4.transform.position.x) / 2f, 3);
        right.SetInteger(1234);
        Assert.Equal("1234", string.Concat(Shown(right.char1, right.char2, right.char3, right.char4).Select(s => s.name)));

        ScoreInfoConverterSprite score = Gm.curScoreContainer;
        // The sprite score fills from char1: 305 gives 3, 0, 5 and char4 is hidden;
        // SetNullingColor hides the digits.
        score.SetInteger(305);
        Assert.Equal(new[] { "3", "0", "5" }, new[] { score.char1, score.char2, score.char3 }.Select(s => s.sprite.name));
        Assert.Equal(0f, score.char4.color.a);
        score.SetNullingColor();
        Assert.Equal(0f, score.char1.color.a);

        Gm.tim.SetInteger(86);
        Assert.Equal(new[] { "8", "6" }, Shown(Gm.tim.char1, Gm.tim.char2, Gm.tim.char3, Gm.tim.char4).Select(s => s.name));

        TargetInfoConverter target = Gm.currentTargetData;
        // The second number always takes two digits and the first drops its leading slot when
        // below 10, so 7 and 5 show 705.
        target.SetNumber(7, 5);
        Assert.False(target.char1.gameObject.activeSelf);
        Assert.Equal("705", target.char2.sprite.name + target.char3.sprite.name + target.char4.sprite.name);
        target.SetNumber(12, 34);
        Assert.True(target.char1.gameObject.activeSelf);
        Assert.Equal("1234", target.char1.sprite.name + target.char2.sprite.name + target.char3.sprite.name + target.char4.sprite.name);

        var clock = Gm.timer.GetComponent<TimeToGift>();
        // The gift clock formats the same way: 3 and 0 show 300.
        clock.SetNumber(3, 0);
        Assert.False(clock.char1.gameObject.activeSelf);
        Assert.Equal("300", clock.char2.sprite.name + clock.char3.sprite.name + clock.char4.sprite.name);

        Do("scene Shop");
        var keys = Find<TextContainer>("Keys");
        // Text keys align right with empty leading slots, and values above 9999 show as 9999.
        keys.SetInt(42);
        Assert.Equal(new[] { "", "", "4", "2" }, new[] { keys.char1.text, keys.char2.text, keys.char3.text, keys.char4.text });
        keys.SetInt(12345);
        Assert.Equal("9999", keys.char1.text + keys.char2.text + keys.char3.text + keys.char4.text);
    }
}
