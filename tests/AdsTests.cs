/*
 * Runs the game headless through Game and Player and checks ads against the host's log. Each test
 * instance gathers the log lines that Player.OnHostLog raises, drives starts, taps, swipes and
 * frame time, then asserts on those lines, on GameData values and on the screen dump. Play and
 * Restart put a level or Home on screen with a chosen count of finished levels; a later Game.Start
 * on Game.DataFolder keeps the saved data, like a restart of the app. The tests cover ad loading,
 * the six-level threshold for full-screen ads, banner and quit ad, rewarded videos for coins and
 * the chest, and the sign-in start chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so the constructor hooks this instance's list to the
/// static log event and Dispose unhooks it; without the unhook, later tests would keep filling
/// lists of finished ones.
/// </summary>
public class AdsTests : IDisposable {
	readonly List<string> mHost = new List<string>();

	public AdsTests() { Player.OnHostLog += mHost.Add; }

	public void Dispose() { Player.OnHostLog -= mHost.Add; }

	static GameData Data { get { return GameData.GetInstance(); } }

	bool Logged(string part) { return mHost.Any(l => l.Contains(part)); }

	// Home's play after `finished` levels, the level's guides marked seen; `wait` s run after the tap.
	static GameMain Play(int finished, float wait = 2f) {
		// The first start of a fresh data folder shows the sign-in dialog, which the close tap
		// dismisses before the values are written.
		GameMain game = Game.Start();
		Game.Click("close", 0.1f);
		// level_finish counts finished levels, so the play tap opens the next one: Play(6) plays
		// level 7, which is why finishing it leads to "LEVEL 8".
		Data.SetInt("level_finish", finished);
		foreach (string key in new[] { "guide_props", "guide_theme_unlock_1", "guide_daily_challenge", "guide_special_prop" }) {
			Data.SetBool(key, true);
		}
		Game.Click("play", wait);
		return game;
	}

	// A restart on today's data (no sign-in dialog) with `finished` levels, at Home.
	static GameMain Restart(int finished) {
		// This first start only creates a fresh folder and closes its sign-in, so today's sign-in
		// is saved; the second start on the same folder is the restart and opens at Home without
		// that dialog.
		Game.Start();
		Game.Click("close");
		Data.SetInt("level_finish", finished);
		return Game.Start(Game.DataFolder);
	}

	static int Shown(GameMain game) {
		// Counts the letter cells that are no longer hidden, whether hinted or solved.
		return game.GetComponentsInChildren<LetterCell>().Count(c => c.letterState != LetterState.Hidden);
	}

	// The Shop from the game screen closed: the rewarded-video offer taken.
	static void TakeShopVideo() {
		// The Shop is left without buying, which raises the rewarded-video offer that the positive
		// button accepts.
		Game.Click("coin_add", 0.1f);
		Game.Click("close", 0.1f);
		Game.Click("btn_positive", 0.1f);
	}

	[Fact]
	public void AdsLoadAtStartButNotWhenRemovedOrSubscribed() {
		Game.Start();
		Player.Run(7f);
		// All six full-screen and banner modules load within the seven seconds after the start.
		foreach (int module in new[] { 7922, 7916, 7920, 7917, 7918, 7919 }) {
			Assert.Contains("ad: loaded, module " + module, mHost);
		}
		Assert.Contains("ad: rewarded video loaded", mHost);
		Assert.True(AdManager.isQuitGameFullScreenReady && AdManager.isRewardVideoReady());

		// Cleared so that only the two restarts below are checked: the first with ads removed, the
		// second with a subscription alone, since remove_ads is put back to false before it.
		mHost.Clear();
		Data.SetBool("remove_ads", true);
		Game.Start(Game.DataFolder);
		Player.Run(8f);
		Data.SetBool("remove_ads", false);
		Data.SetInt("subscribed_sku_index", 11);
		Game.Start(Game.DataFolder);
		Player.Run(8f);
		Assert.DoesNotContain(mHost, l => l.StartsWith("ad:"));
	}

	[Fact]
	public void FullScreenAdsAndBannerShowFromSixFinishedLevels() {
		GameMain game = Play(6);
		Assert.Contains("ad: full screen shown and closed, module 7920", mHost);
		Assert.Contains("ad: banner shown, module 7916", mHost);
		// The banner lifts the keyboard and the menu by 150; without it the keyboard stays at 407,
		// as the test below checks.
		Assert.Equal(407 + 150, SceneUtil.FindChildRectTransform(game.transform, "Keyboard").anchoredPosition.y);
		Assert.Equal(150, SceneUtil.FindChildRectTransform(game.transform, "menu").anchoredPosition.y);

		Game.Swipe("tea", 0.5f);
		Game.Swipe("eat", 0.5f);
		// After the finished level's animations, the next tap shows the module 7917 ad before
		// level 8 opens.
		Player.Run(3f);
		Game.Click("next");
		Assert.Contains("ad: full screen shown and closed, module 7917", mHost);
		Assert.Contains("title \"LEVEL 8\"", Player.Screen());
	}

	[Fact]
	public void NoFullScreenAdOrBannerBelowSixFinishedLevels() {
		// Play(4) opens level 5, which still has four finished levels behind it, one short of the
		// threshold.
		GameMain game = Play(4);
		Game.Swipe("rate", 0.5f);
		Game.Swipe("tear", 0.5f);
		Player.Run(4f);
		Game.Click("next");
		Assert.DoesNotContain(mHost, l => l.Contains("full screen shown") || l.Contains("banner shown"));
		Assert.Equal(407, SceneUtil.FindChildRectTransform(game.transform, "Keyboard").anchoredPosition.y);
	}

	[Fact]
	public void ClosingShopOffersVideoThatAddsTwentyFiveFlyingCoins() {
		GameMain game = Play(1);
		Game.Click("coin_add", 0.1f);
		Game.Click("close", 0.1f);
		Assert.Equal("RewardVideoDialog", Game.Top(game));
		Game.Click("btn_positive", 0.1f);
		Assert.Equal("AddCoinDialog", Game.Top(game));
		// The saved total rises by 25 at once, while the label counts up as the flying coins land:
		// 145 a tenth of a second in, 150 after three seconds.
		Assert.Contains("coin_text \"145\"", Player.Screen());
		Player.Run(3f);
		Assert.Equal("Crossword", Game.Top(game));
		Assert.Equal(150, Data.GetInt("coins"));
		Assert.Contains("coin_text \"150\"", Player.Screen());
	}

	[Fact]
	public void LoadingDialogWaitsForTheVideoAndCancelStartsNone() {
		// A wait of only 0.1 s leaves the rewarded video unloaded when the offer is taken, so the
		// loading dialog comes up instead of the video.
		GameMain game = Play(1, 0.1f);
		TakeShopVideo();
		Assert.Equal("RewardVideoLodingDialog", Game.Top(game));
		Player.Run(2f);
		Assert.Equal("AddCoinDialog", Game.Top(game));
		Player.Run(3f);
		Assert.Equal(150, Data.GetInt("coins"));

		game = Play(1, 0.1f);
		mHost.Clear();
		TakeShopVideo();
		// Cancel closes the loading dialog; the video still finishes loading later, but it is
		// never played and the coins stay at 125.
		Game.Click("btn_negative", 3f);
		Assert.Equal("Crossword", Game.Top(game));
		Assert.Equal(125, Data.GetInt("coins"));
		Assert.Contains("ad: rewarded video loaded", mHost);
		Assert.DoesNotContain(mHost, l => l.Contains("video watched"));
	}

	[Fact]
	public void CompleteBonusVideoAddsTheLevelsCoins() {
		GameMain game = Play(3);
		// Finishing level 4 raises the coins from 125 to 145; the bonus video then adds the same
		// 20 again, giving 165.
		Game.Swipe("stop", 0.5f);
		Game.Swipe("top", 0.5f);
		Player.Run(6f);
		Assert.Equal(145, Data.GetInt("coins"));
		Game.Click("bonus", 0.1f);
		Assert.Equal("AddCoinDialog", Game.Top(game));
		Player.Run(3f);
		Assert.Equal(165, Data.GetInt("coins"));
		Assert.Contains("coin_text \"165\"", Player.Screen());
		Assert.DoesNotContain("bonus [button]", Player.Screen());
	}

	[Fact]
	public void ChestVideoGivesAFreeHintAndMarksTheLevel() {
		GameMain game = Play(3);
		// The chest is absent after 26 seconds and present about three seconds later.
		Player.Run(26f);
		Assert.DoesNotContain("ValratorChest(Clone)", Player.Screen());
		Player.Run(3f);
		Game.Click("ValratorChest(Clone)");
		Assert.Equal("ValratorChestDialog", Game.Top(game));
		// Player.Click, unlike Game.Click, lets no time pass, so the chest's video ends in the
		// single zero-time step and the next taps come in that same frame.
		Player.Click("btn_positive");
		Player.Step(0f);
		// A second video asked for in the frame the first one finished waits for its load.
		Player.Click("coin_add");
		Player.Click("close");
		Player.Click("btn_positive");
		Assert.Equal("RewardVideoLodingDialog", Game.Top(game));
		Player.Run(1f);
		Assert.DoesNotContain("ValratorChest(Clone)", Player.Screen());
		Assert.Equal(1, Shown(game));
		Assert.Equal(125, Data.GetInt("coins"));
		// Index 4 is the level played, since Play(3) opens level 4.
		Assert.True(Data.GetBoolInArray("level_valrator_chest_shown", 4));
	}

	[Fact]
	public void ChestWaitsLongerAfterTheFirstAndSkipsEarlyAndMarkedLevels() {
		// Level 3 is too early for a chest at any wait tried here.
		Play(2);
		Player.Run(40f);
		Assert.DoesNotContain("ValratorChest(Clone)", Player.Screen());

		Play(3, 0.1f);
		// Once the first chest has been shown, the next waits longer: none after 40 seconds, one
		// by 62.
		Data.SetBool("level_valrator_chest_show_first", true);
		Player.Run(40f);
		Assert.DoesNotContain("ValratorChest(Clone)", Player.Screen());
		Player.Run(22f);
		Assert.Contains("ValratorChest(Clone)", Player.Screen());

		Play(3, 0.1f);
		// A level already marked gets no chest even after 70 seconds.
		Data.SetBoolInArray("level_valrator_chest_shown", 4, true);
		Player.Run(70f);
		Assert.DoesNotContain("ValratorChest(Clone)", Player.Screen());
	}

	[Fact]
	public void BackOnTheSignInDialogRunsTheStartChainAndTheGiftDialogOpensOnceReady() {
		Game.Start();
		Data.SetInt("level_finish", 6);
		// Resetting the stored day hash makes the restart show the sign-in dialog again, as the
		// next check expects.
		Data.SetInt("sign_in_show_dayhash", 0);
		GameMain game = Game.Start(Game.DataFolder);
		Assert.Equal("SignInDialog", Game.Top(game));
		// Back on the sign-in dialog closes it and runs the rest of the start, including the
		// module 7922 full-screen ad.
		Player.PressEscape();
		Player.Run(1f);
		Assert.Equal("Home", Game.Top(game));
		Assert.Contains("ad: full screen shown and closed, module 7922", mHost);

		// Without the sign-in the start's dialogs close before the gift's bundle is ready.
		Data.SetInt("unlocked_level_id", 8);
		game = Game.Start(Game.DataFolder);
		Assert.Equal("gift_dialog", Game.Top(game));
	}

	[Fact]
	public void BackOnHomeQuitsThroughTheLoadedQuitAd() {
		Restart(6);
		// Seven seconds let the quit ad, module 7918, load before back is pressed.
		Player.Run(7f);
		Player.PressEscape();
		Player.Run(0.5f);
		Assert.Contains("ad: full screen shown and closed, module 7918", mHost);
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void BackQuitsAtOnceBelowSixLevelsOrBeforeTheQuitAdLoads() {
		Restart(5);
		Player.Run(7f);
		Player.PressEscape();
		Player.Run(0.5f);
		Assert.True(Player.QuitRequested);

		Restart(6);
		// Back right after the restart comes before the quit ad has loaded, so the app quits
		// without showing it.
		Player.PressEscape();
		Player.Run(0.5f);
		Assert.True(Player.QuitRequested);
		Assert.DoesNotContain(mHost, l => l.EndsWith("module 7918") && l.Contains("shown"));
	}

	[Fact]
	public void ThemeStoreVersionNoNewerThanTheStoredOneLeavesTheMenuRedDotOff() {
		Game.Start();
		Game.Click("close");
		// The theme store's first answer is version 1, so a stored 1 is not older and the dot
		// stays off.
		Data.SetInt("theme_current_version", 1);
		Game.Click("play", 2f);
		Assert.Null(GameObject.Find("red_dot"));
	}
}
