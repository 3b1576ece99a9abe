/*
 * xUnit facts that each check one feature of the game from start to end. Each test sets
 * PlayerPrefs keys where it needs them and calls Player.Begin. It then feeds string steps (touches
 * at screen coordinates, waits, swipes, and "call" steps naming a scene object and one of its
 * methods) and asserts on game state, PlayerPrefs, sprite names and the text gathered in Log.
 * Scene object and method names sit in these strings, so renaming either in the game means
 * updating them here. Timings are the sums of the waits, so a changed delay in the game shows up
 * as a failed assertion.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each thing the game does, played from the start command's Level
/// scene.</summary>
public class FeatureTests : Play
{
    [Fact]
    public void Start_ShowsEndPanelRestoresModeSkinAndGiftAndSignsIn()
    {
        // GameMode 2 comes back as windMode at start, and the curTarget value T4 picks the target
        // sprites T4 and T4_sub checked below.
        PlayerPrefs.SetInt("GameMode", 2);
        PlayerPrefs.SetString("curTarget", "T4");
        Player.Begin();
        // The start screen shows the end panel, yet no round is running and every score field on
        // it stays hidden.
        Assert.True(Gm.losePanel.activeSelf);
        Assert.False(Gm.gameMode);
        Assert.False(Gm.bestScore.activeSelf || Gm.bestScoreText.activeSelf || Gm.lastScore.activeSelf || Gm.lastScoreText.activeSelf);
        Assert.Equal(GameMode.windMode, Gm.curMode);
        Assert.Equal("T4", Gm.currentTarget.GetComponent<TargetBlinder>().rend2.sprite.name);
        Assert.Equal("T4_sub", Gm.currentTarget.GetComponent<TargetBlinder>().rend1.sprite.name);
        Assert.Same(Gm.giftSprite, Gm.giftButton.GetComponent<Image>().sprite);
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void ModeMenu_ShowsBestsHighlightsAndStartsTheChosenMode()
    {
        PlayerPrefs.SetInt("windBest", 7);
        Player.Begin();
        Do("call ModeMenu MenuPressed", "wait 0.5");
        Assert.True(Gm.menuPanel.activeSelf);
        Assert.False(Gm.losePanel.activeSelf);
        // A windBest of 7 in the prefs shows as the single digit 7 on the menu's wind row.
        Assert.Equal("7", Gm.scoreWind.char1.sprite.name);
        // With the menu open, the first left button sits on its end socket; once a mode starts it
        // is back on its start socket.
        Assert.Equal(Gm.menuAnimator.leftEndSockets[0].position, Gm.menuAnimator.leftButtons[0].position);
        Do("call ModeMenu StartLevelPressed 1", "call ModeMenu CurrentMode");
        var menu = Find<UIMenu>("ModeMenu");
        Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
        Assert.Equal(GameMode.timeMode, Gm.curMode);
        Assert.True(Gm.gameMode);
        Assert.False(Gm.menuPanel.activeSelf);
        Assert.Equal(Gm.menuAnimator.leftStartSockets[0].position, Gm.menuAnimator.leftButtons[0].position);
        // The chosen mode's button widens to 271 with its time_current sprite, while another
        // mode's button, practice here, stays 212 wide.
        Assert.Equal(271f, menu.time.GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal("time_current", menu.time.GetComponent<Image>().sprite.name);
        Assert.Equal(212f, menu.practice.GetComponent<RectTransform>().sizeDelta.x);
    }

    [Fact]
    public void PlayAgain_StartsARoundWithTheTapHint()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        Assert.True(Gm.gameMode);
        Assert.False(Gm.losePanel.activeSelf);
        Assert.Equal(0, Gm.curScore);
        // While the finger is down the TapHint object is gone; pressing Reload again brings it
        // back, so each new round shows the hint until the first touch.
        Do("down 540 300");
        Assert.Null(GameObject.Find("TapHint"));
        Do("up", "call ModeMenu ReloadPressed");
        Assert.NotNull(GameObject.Find("TapHint"));
    }

    [Fact]
    public void AimAndShoot_TurnsResetsOnSlowDragAndLaunchesOnSwipe()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        ArrowData first = Controller.curArrow;
        Do("down 540 300", "move 600 300");
        // Dragging 60 pixels sideways (x 540 to 600) must give 60 / 192 × 35 ≈ 10.94, checked to
        // two decimals.
        Assert.Equal(60f / 192f * 35f, Turn(first), 2);
        // Holding for 0.5 s before release counts as a slow drag: the turn returns to 0 and the
        // same arrow stays loaded.
        Do("wait 0.5", "up", "wait 0.5");
        Assert.Equal(0f, Turn(first), 2);
        Assert.Same(first, Controller.curArrow);
        // A 400-pixel upward swipe in 0.1 s launches the arrow, and 0.4 s later a different arrow
        // is loaded.
        Do("swipe 540 300 540 700 0.1");
        Assert.Contains(first, Gm.activeArrows);
        Do("wait 0.4");
        Assert.True(Controller.curArrow != null && Controller.curArrow != first);
    }

    [Fact]
    public void FlightAndHit_ShrinksScoresSticksDropsAKeyAndIsDestroyed()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        ArrowData arrow = Controller.curArrow;
        Do("swipe 540 300 540 700 0.1", "wait 0.3");
        // At 0.3 s into the flight the arrow and its shadow have shrunk but not vanished.
        Assert.InRange(arrow.transform.localScale.y, 0.2f, 0.9f);
        Assert.InRange(arrow.shadow.localScale.x, 0.01f, 0.9f);
        Do("wait 1.2");
        // The straight swipe lands in Piece3, worth 3 points, and the arrow ends up two levels
        // under that piece.
        Assert.Equal(3, Gm.curScore);
        Assert.Equal("3", Gm.curScoreContainer.char1.sprite.name);
        Assert.True(arrow.GetIsTargeted());
        Assert.Equal("Piece3", arrow.transform.parent.parent.name);
        Assert.NotNull(GameObject.Find("Key(Clone)"));
        // Six seconds after the swipe (0.3 + 1.2 + 4.5) the arrow is gone; == null holds because a
        // destroyed Object compares equal to null.
        Do("wait 4.5");
        Assert.True(arrow == null);
    }

    [Fact]
    public void TargetMovement_StartsAfterFiveHits()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        // Five straight hits at 3 points each give 15, after which the target moves horizontally.
        for (int i = 0; i < 5; i++)
        {
            Do("swipe 540 300 540 700 0.1", "wait 0.6");
        }
        Do("wait 1");
        Assert.Equal(15, Gm.curScore);
        Assert.Equal(TargetMoving.horizontal, Gm.curMoving);
        // Only x changes over half a second; y stays at 4.2 to three decimals.
        float x = Gm.currentTarget.position.x;
        Do("wait 0.5");
        Assert.NotEqual(x, Gm.currentTarget.position.x);
        Assert.Equal(4.2f, Gm.currentTarget.position.y, 3);
    }

    [Fact]
    public void Miss_OffersAContinueInClassicEndsMemoryAndIsIgnoredInTime()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        // In the mode that ReloadPressed starts, both Shoot(500) and Shoot(30) end in a miss that
        // offers a continue; the first also shows an interstitial and the second logs out of
        // screen!.
        Shoot(500);
        Do("wait 2");
        Assert.True(Gm.continuePanel.activeSelf);
        Assert.Contains("Ad: interstitial", Log);
        Do("call Canvas Skip", "wait 1.1", "call ModeMenu ReloadPressed");
        Shoot(30);
        Do("wait 2");
        Assert.Contains("out of screen!", Log);
        Assert.True(Gm.continuePanel.activeSelf);

        // Mode 3 ends the round at once on a miss, with no continue panel.
        Do("call Canvas Skip", "wait 1.1", "call ModeMenu StartLevelPressed 3", "wait 0.5");
        Shoot(500);
        Do("wait 2");
        Assert.False(Gm.gameMode);
        Assert.False(Gm.continuePanel.activeSelf);

        // Mode 1, time mode, ignores a miss, and the round keeps running.
        Do("call ModeMenu StartLevelPressed 1", "wait 0.5");
        Shoot(500);
        Do("wait 2");
        Assert.True(Gm.gameMode);
        Assert.False(Gm.continuePanel.activeSelf);
    }

    [Fact]
    public void Continue_PaysKeysSkipsOrEndsWithTheCountdown()
    {
        PlayerPrefs.SetInt("CurKeys", 100);
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        Gm.OnMissed();
        // Continuing costs 5 keys, 100 becoming 95 in prefs and on screen, and the round is still
        // running 2 s later.
        Do("wait 1.5", "call Canvas PressContinue");
        Assert.Equal(95, PlayerPrefs.GetInt("CurKeys"));
        Assert.Equal("95", Gm.keysText.text);
        Assert.False(Gm.continuePanel.activeSelf);
        Do("wait 2");
        Assert.True(Gm.gameMode);

        // A second miss in the same round shows the digits 1 and 0; Skip then ends the round
        // within 3 s.
        Gm.OnMissed();
        Assert.Equal(new[] { "white1", "white0" }, new[] { Find<Image>("Number1").sprite.name, Find<Image>("Number2").sprite.name });
        Do("call Canvas Skip", "wait 3");
        Assert.False(Gm.gameMode);
        Assert.True(Gm.losePanel.activeSelf);

        // In a fresh round the first digit is hidden (alpha 0) and the second reads 5; the panel
        // is still up at 2.9 s and gone by 3.1 s, which ends the round.
        Do("call ModeMenu ReloadPressed");
        Gm.OnMissed();
        Assert.Equal(0f, Find<Image>("Number1").color.a);
        Assert.Equal("white5", Find<Image>("Number2").sprite.name);
        Do("wait 2.9");
        Assert.True(Gm.continuePanel.activeSelf);
        Do("wait 0.2");
        Assert.False(Gm.continuePanel.activeSelf);
        Assert.True(Gm.losePanel.activeSelf);
        Assert.False(Gm.gameMode);
    }

    [Fact]
    public void EndOfRound_ShowsScoreAndBestSavesAndReportsANewBest()
    {
        // A practice best of 2 and one 3-point hit make a new best: prefs store 3 and the score is
        // reported, while the panel's best row still shows the old 2.
        PlayerPrefs.SetInt("practiceBest", 2);
        Player.Begin();
        Do("call ModeMenu ReloadPressed", "swipe 540 300 540 700 0.1", "wait 1.5");
        Gm.OnMissed();
        Do("call Canvas Skip", "wait 0.6");
        Assert.Equal("3", Gm.curScoreModel.char4.sprite.name);
        Assert.Equal("2", Gm.bestScoreModel.char4.sprite.name);
        Assert.Equal(3, PlayerPrefs.GetInt("practiceBest"));
        Assert.Contains("Social: score 3 reported to " + GPGSIds.leaderboard_the_best_practice_mode, Log);
        EndGameAnimator end = Gm.endGameAnimator;
        Assert.Equal(end.rightEndSockets[2].position, end.rightButtons[2].position);
        Assert.True(Gm.bestScore.activeSelf);
    }

    [Fact]
    public void TimeMode_RunsATwentySecondClockThenEnds()
    {
        Player.Begin();
        // After 4.5 s of the 20 s clock the timer reads 15.5, and the target data shows 15 as the
        // digits 1 and 5.
        Do("call ModeMenu StartLevelPressed 1", "wait 4.5");
        Assert.Equal("15.5", Gm.timerText.text);
        Assert.Equal("1", Gm.currentTargetData.char1.sprite.name);
        Assert.Equal("5", Gm.currentTargetData.char2.sprite.name);
        // At 19.5 s the round still runs; by 20.1 s it has ended and the timer text is cleared.
        Do("wait 15");
        Assert.True(Gm.gameMode);
        Do("wait 0.6");
        Assert.False(Gm.gameMode);
        Assert.True(Gm.losePanel.activeSelf);
        Assert.Equal("", Gm.timerText.text);
    }

    [Fact]
    public void WindMode_BlowsBetweenPointThreeAndPointSixChangesAndPushesArrows()
    {
        Player.Begin();
        Do("call ModeMenu StartLevelPressed 2", "wait 1");
        float wind = Gm.windDirection.x;
        // The accepted range is 0.02 wider on each side than the 0.3 to 0.6 of the test name.
        Assert.InRange(Math.Abs(wind), 0.28f, 0.62f);
        Assert.True(Gm.leftWind.gameObject.activeSelf && Gm.rightWind.gameObject.activeSelf);
        // Positive wind makes leftWind emit at rate 10 and negative wind rightWind, and the min
        // marker shows only for negative wind.
        Assert.Equal(10f, (wind > 0 ? Gm.leftWind : Gm.rightWind).rate.constantMax);
        Assert.Equal(wind < 0, Gm.currentTargetData.min.activeSelf);
        // The digit is the wind speed × 90, truncated, then integer-divided by 9: 0.45 gives 40.5,
        // then 40, then 4.
        Assert.Equal(((int)(Math.Abs(wind) * 90) / 9).ToString(), Gm.currentTargetData.char2.sprite.name);
        ArrowData arrow = Controller.curArrow;
        Do("swipe 540 300 540 700 0.1", "wait 0.5");
        // Half a second after a straight-up swipe the arrow has drifted sideways with the wind, so
        // its x and the wind share a sign.
        Assert.True(arrow.transform.position.x * wind > 0.01f);
        // After 15 s in all the wind has changed, still within the same range.
        Do("wait 14");
        Assert.NotEqual(wind, Gm.windDirection.x);
        Assert.InRange(Math.Abs(Gm.windDirection.x), 0.28f, 0.62f);
    }

    [Fact]
    public void MemoryMode_HidesTheTargetAndEachHitBringsANewOne()
    {
        Player.Begin();
        Do("call ModeMenu StartLevelPressed 3", "wait 1");
        Transform first = Gm.currentTarget;
        // The new target shows fully at 1 s and is hidden (alpha 0) by 1.6 s.
        Assert.Equal(1f, first.GetComponent<TargetBlinder>().rend2.color.a);
        Do("wait 0.6");
        Assert.Equal(0f, first.GetComponent<TargetBlinder>().rend2.color.a);
        Vector3 at = first.position;
        // A hit destroys the first target, which then compares equal to null, and places the next
        // one elsewhere while the round goes on.
        ShootAt(at);
        Do("wait 1.5");
        Assert.True(Gm.curScore > 0);
        Assert.True(first == null);
        Assert.NotEqual(at, Gm.currentTarget.position);
        Assert.True(Gm.gameMode);
        // The next target goes through the same show-then-hide cycle within 1.6 s.
        Assert.Equal(1f, Gm.currentTarget.GetComponent<TargetBlinder>().rend2.color.a);
        Do("wait 1.6");
        Assert.Equal(0f, Gm.currentTarget.GetComponent<TargetBlinder>().rend2.color.a);
    }

    [Fact]
    public void GiftAndSound_GiveKeysOnceThenToggleSound()
    {
        Player.Begin();
        // The first Gift press pays 5 keys, shows GiftTime and turns the button into the sound
        // toggle with the mute-on sprite.
        Do("call Canvas Gift");
        Assert.Equal(5, PlayerPrefs.GetInt("CurKeys"));
        Assert.Equal("5", Gm.keysText.text);
        Assert.True(GameObject.Find("GiftTime").activeSelf);
        Assert.Same(Gm.muteSpriteOn, Gm.giftButton.GetComponent<Image>().sprite);
        // Later presses pay nothing more and flip SoundOn from its default 1 to 0 and back.
        Do("call Canvas Gift");
        Assert.Equal(5, PlayerPrefs.GetInt("CurKeys"));
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
        Assert.Same(Gm.muteSpriteOff, Gm.giftButton.GetComponent<Image>().sprite);
        Do("call Canvas Gift");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn", 1));

        // With prefs cleared, two taps on the gift in the Menu scene give 5 keys once and then
        // disable its collider.
        PlayerPrefs.DeleteAll();
        Do("scene Menu", "wait 0.1", "down 540 960", "up", "down 540 960", "up");
        Assert.Equal(5, PlayerPrefs.GetInt("CurKeys"));
        Assert.False(Find<BoxCollider2D>("gift").enabled);
    }

    [Fact]
    public void LeaderboardRateShopMainMenuAndMenuButtons()
    {
        Player.Begin();
        Do("call ModeMenu ReloadPressed");
        // Skip ends the round with AddScore's 2 points reported, so Top lists the practice board.
        Gm.AddScore(2);
        Do("call Canvas Skip", "call Canvas Top");
        Assert.Contains("Leaderboard " + GPGSIds.leaderboard_the_best_practice_mode + ":", Log);
        Do("call Canvas Like");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", Log);
        // OpenMenu during a running round leaves the menu closed and the round running.
        Do("call Canvas OpenMenu");
        Assert.False(Gm.menuPanel.activeSelf);
        Assert.True(Gm.gameMode);
        // OpenShop switches to the Shop scene, and BackPressed followed by OpenMainMenu ends in
        // the Menu scene.
        Do("call Canvas OpenShop");
        Assert.Equal("Shop", Engine.scene);
        Do("call ArrowList BackPressed", "call Canvas OpenMainMenu");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void Ads_BannerAtStartInterstitialOnFirstAndEveryFifthMiss()
    {
        Player.Begin();
        Assert.Contains("Ad: banner ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID", Log);
        Do("call ModeMenu StartLevelPressed 3");
        for (int miss = 1; miss <= 6; miss++)
        {
            Gm.OnMissed();
            // Split gives one more piece than there are matches, so Length − 1 counts
            // interstitials: misses 1 to 5 show one, the sixth a second.
            Assert.Equal(miss < 6 ? 1 : 2, Log.Split("Ad: interstitial").Length - 1);
            // A mode-3 miss ends the round, so each loop pass starts a new one.
            Do("call ModeMenu ReloadPressed");
        }
        // Misses in time mode count too: the 11th miss brings the third ad, and no other does.
        Do("call ModeMenu StartLevelPressed 1");
        // No reload here, because a time-mode miss leaves the round running.
        for (int miss = 7; miss <= 12; miss++)
        {
            Gm.OnMissed();
            Assert.Equal(miss < 11 ? 2 : 3, Log.Split("Ad: interstitial").Length - 1);
        }
    }

    [Fact]
    public void Shop_SwipeSelectsBuysWithKeysAndTheSkinIsUsedInLevel()
    {
        Player.Begin();
        Do("call Canvas OpenShop", "wait 0.1");
        var arrows = Find<ShopListSelector>("ArrowList");
        Assert.True(Find<ItemData>("A1").priceInfo.activeSelf);
        Do("call ArrowList AddCoins");
        // AddCoins sets 500 keys, shown right-aligned over four characters with the first left
        // blank.
        Assert.Equal(500, PlayerPrefs.GetInt("CurKeys"));
        var keys = Find<TextContainer>("Keys");
        Assert.Equal(new[] { "", "5", "0", "0" }, new[] { keys.char1.text, keys.char2.text, keys.char3.text, keys.char4.text });
        Do("down 540 1400");
        // Twelve moves from x 490 down to −610 drag 1150 pixels left from 540, which settles on
        // the fifth item, A5, centred at x 540 and scaled to 1.4 after 1 s.
        for (int x = 490; x >= -610; x -= 100)
        {
            Do($"move {x} 1400");
        }
        Do("up", "wait 1");
        Assert.Equal(4, arrows.curSelected);
        Assert.Equal("A5", arrows.items[4].name);
        Assert.Equal(540f, arrows.items[4].transform.position.x, 0);
        Assert.Equal(1.4f, arrows.items[4].transform.localScale.x, 2);
        Assert.True(Find<ItemData>("A5").priceInfo.activeSelf);
        // Buying A5 costs 50 keys (500 to 450), equips it as curArrow and hides its price.
        Do("call A5 BuyPressed");
        Assert.Equal(450, PlayerPrefs.GetInt("CurKeys"));
        Assert.Equal("A5", PlayerPrefs.GetString("curArrow"));
        Assert.False(Find<ItemData>("A5").priceInfo.activeSelf);
        // ClearCoins zeroes the keys and brings A5's price back.
        Do("call ArrowList ClearCoins");
        Assert.Equal(0, PlayerPrefs.GetInt("CurKeys"));
        Assert.True(Find<ItemData>("A5").priceInfo.activeSelf);
        // After buying again and going back, the loaded arrow in the Level scene uses the A5
        // sprite.
        Do("call ArrowList AddCoins", "call A5 BuyPressed", "call ArrowList BackPressed", "wait 0.1");
        Assert.Equal("Level", Engine.scene);
        Assert.Equal("A5", Controller.curArrow.rend.sprite.name);
    }
}
