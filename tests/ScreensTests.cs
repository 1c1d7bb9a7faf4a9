/*
 * Tests the menus, dialogs and daily rewards reached from Home and the game screen. Home and
 * SignInDay set GameData keys and then start again on the same data folder, so the new start reads
 * them. Clicks then move between layers, which Game.Top checks. xUnit builds a new instance for
 * each test, so the constructor and Dispose give each test its own mHost list of host log lines
 * and detach the handler afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreensTests : IDisposable {
	readonly List<string> mHost = new List<string>();

	public ScreensTests() { Player.OnHostLog += mHost.Add; }

	public void Dispose() { Player.OnHostLog -= mHost.Add; }

	static GameData Data { get { return GameData.GetInstance(); } }

	static bool Shows(string part) { return Player.Screen().Contains(part); }

	// Home with the day's sign-in taken, after finishing `finished` levels, the next levels' guides seen.
	static GameMain Home(int finished = 0) {
		Game.Start();
		Game.Click("close");
		Data.SetInt("level_finish", finished);
		Data.SetBool("guide_theme_unlock_1", true);
		Data.SetBool("guide_daily_challenge", true);
		// Restarting on the same folder applies the progress and opens on Home, since today's
		// sign-in was already taken.
		return Game.Start(Game.DataFolder);
	}

	// The first start of a day whose sign-in index is `day`.
	static GameMain SignInDay(int day) {
		Game.Start();
		Data.SetInt("sign_in_count", day);
		// Clearing sign_in_show_dayhash lets the restart show the sign-in again, with
		// sign_in_count as the day index.
		Data.SetInt("sign_in_show_dayhash", 0);
		return Game.Start(Game.DataFolder);
	}

	[Fact]
	public void SettingsSoundAndMusicStayOffAfterARestart() {
		Home();
		Game.Click("settings");
		Assert.True(Shows("on \"SOUND ON\"") && Shows("on \"MUSIC ON\""));
		Game.Click("sound");
		Game.Click("music");
		// Turning both off stops the background music. The choice persists: after a restart both
		// still read OFF, and switching music on plays it again.
		Assert.True(Shows("off \"SOUND OFF\"") && Shows("off \"MUSIC OFF\""));
		Assert.False(GameMain.m_BgmAudioSource.isPlaying);

		Game.Start(Game.DataFolder);
		Game.Click("settings");
		Assert.True(Shows("off \"SOUND OFF\"") && Shows("off \"MUSIC OFF\""));
		Game.Click("music");
		Assert.True(Shows("on \"MUSIC ON\"") && GameMain.m_BgmAudioSource.isPlaying);
	}

	[Fact]
	public void SettingsAboutShowsTheVersionAndPermissionWithdrawsTheConsentTheStartFound() {
		GameMain game = Home();
		Game.Click("settings");
		Game.Click("about");
		Assert.Equal("AboutUsDialog", Game.Top(game));
		Assert.Contains("version \"-    V1.0.2 (2)    -\"", Player.Screen());
		Game.Click("btn_close");

		// The start sent a consent check to the host. Withdrawing in Settings sends the disagree
		// message, hides the permission button and clears gdpr_setting_switch_active.
		Assert.Contains("gdpr: " + MsgCode.MSG_GDPR_CHECK + " 0 0", mHost);
		Game.Click("settings");
		Game.Click("permission");
		Assert.Equal("GdprCancelAuthorizeDialog", Game.Top(game));
		Game.Click("btn_positive");
		Assert.Contains("gdpr: " + MsgCode.MSG_GDPR_DISAGREE + " 0 0", mHost);
		Assert.Equal("Settings", Game.Top(game));
		Assert.False(Player.Click("permission"));
		Assert.False(Data.GetBool("gdpr_setting_switch_active"));
	}

	[Fact]
	public void SettingsLeadsToThemesHomeAndTheChallengeFromSixLevels() {
		// With 5 levels finished, challenge in Settings leaves Settings on top; with 6 finished it
		// opens DailyChallenge over Home.
		GameMain game = Home(5);
		Game.Click("settings");
		Game.Click("challenge");
		Assert.Equal("Settings", Game.Top(game));
		Game.Click("resume");
		Assert.Equal("Home", Game.Top(game));
		Game.Click("settings");
		Game.Click("theme");
		Assert.Equal("ThemeShop", Game.Top(game));
		Game.Click("close");
		// Pause on the game screen opens the same Settings layer, whose home button returns to
		// Home.
		Game.Click("play", 2f);
		Game.Click("pause");
		Assert.Equal("Settings", Game.Top(game));
		Game.Click("home");
		Assert.Equal("Home", Game.Top(game));

		game = Home(6);
		Game.Click("settings");
		Game.Click("challenge");
		Assert.Equal("DailyChallenge", Game.Top(game));
		Assert.Equal("Home", game.GetUnderLayer().name);
	}

	[Fact]
	public void MenuLeadsToThemesHomeAndToTheChallengeUnlockedAtLevelSeven() {
		// With 5 finished, the game menu's challenge is not clickable and challenge_unlock names
		// level 7; with 6 finished the two buttons swap.
		GameMain game = Home(5);
		Game.Click("play", 2f);
		Game.Click("menu");
		Assert.False(Player.Click("challenge"));
		Game.Click("challenge_unlock");
		Assert.Equal("ComingSoonDialog", Game.Top(game));
		Assert.Contains("content \"Unlock at Lv 7!\"", Player.Screen());
		Game.Click("btn_close");
		Game.Click("theme");
		Assert.Equal("ThemeShop", Game.Top(game));
		Game.Click("close");
		Game.Click("menu");
		Game.Click("home");
		Assert.Equal("Home", Game.Top(game));

		game = Home(6);
		Game.Click("play", 2f);
		Game.Click("menu");
		Assert.False(Player.Click("challenge_unlock"));
		Game.Click("challenge");
		Assert.Equal("DailyChallenge", Game.Top(game));
	}

	[Fact]
	public void RedeemRejectsEmptyAndLongCodesWithoutAskingAndShowsTheServersErrors() {
		GameMain game = Home();
		Game.Click("settings");
		Game.Click("support");
		Assert.Equal("SupportDialog", Game.Top(game));
		// An empty code and a 31-character code are refused on the screen, and no redeem line
		// reaches the host log.
		foreach (string code in new string[] { "", new string('A', 31) }) {
			Player.SetInputText("code", code);
			Game.Click("ok");
			Assert.Contains("msg \"Code is wrong, please try again.\"", Player.Screen());
		}
		Assert.DoesNotContain(mHost, l => l.StartsWith("redeem"));

		// For each code the host answers with an error. ok shows RequestDialog while waiting, then
		// SupportDialog shows the matching message, and each code sends one redeem line.
		string[,] answers = { { "OLDCODE", "Code is expired." }, { "USEDCODE", "Code has been used." }, { "NOSUCHCODE", "Code is wrong, please try again." } };
		for (int i = 0; i < answers.GetLength(0); i++) {
			Player.SetInputText("code", answers[i, 0]);
			Assert.True(Player.Click("ok"));
			Assert.Equal("RequestDialog", Game.Top(game));
			Player.Run(1f);
			Assert.Equal("SupportDialog", Game.Top(game));
			Assert.Contains("msg \"" + answers[i, 1] + "\"", Player.Screen());
		}
		Assert.Equal(3, mHost.Count(l => l.StartsWith("redeem: ")));
	}

	[Fact]
	public void SignInPaysTheDaysCoinsAndWrapsAfterDaySeven() {
		// A fresh start's sign-in pays day one: coins go from 125 to 135 at once and to 140 after
		// three seconds, which coin_text then shows.
		GameMain game = Game.Start();
		Assert.True(Player.Click("btn_ok"));
		Assert.Equal(1, Data.GetInt("sign_in_count"));
		Assert.Equal(135, Data.GetInt("coins"));
		Player.Run(3f);
		Assert.Equal(140, Data.GetInt("coins"));
		Assert.Equal("Home", Game.Top(game));
		Assert.Contains("coin_text \"140\"", Player.Screen());

		// Index 6 is the seventh day: taking it sets sign_in_count back to 0 and opens the chest
		// dialog.
		game = SignInDay(6);
		Game.Click("btn_ok");
		Assert.Equal(0, Data.GetInt("sign_in_count"));
		Assert.Equal("LoginRewardDialog", Game.Top(game));
	}

	[Fact]
	public void DayTwoUnlocksTheSuperHintWithItsGuide() {
		// On day two, icon_prop opens the first super-hint guide with its positive button not
		// clickable. After ok the super prop is unlocked, no coins are added and the second guide
		// opens.
		GameMain game = SignInDay(1);
		Game.Click("icon_prop");
		Assert.Equal("GuideSuperPropUnlock1", Game.Top(game));
		Assert.False(Player.Click("btn_positive"));
		Game.Click("btn_close");
		Game.Click("btn_ok");
		Assert.True(Data.GetBool("super_prop_unlock"));
		Assert.Equal(125, Data.GetInt("coins"));
		Assert.Equal("GuideSuperPropUnlock", Game.Top(game));
		Game.Click("btn_close");
		Assert.Equal("Home", Game.Top(game));
	}

	// The opened chest's one collect button, for the drawn kind, pays exactly what was drawn.
	static void Collect(GameMain game, RewardBean drawn, int coins) {
		// Only one collect button shows: collect_coin with the drawn count, or collect_discount. A
		// discount draw is expected to carry 0 coins, so coins stay the same and has_discount
		// turns true.
		bool coin = drawn.mKind == RewardBean.KIND_COIN;
		Assert.DoesNotContain(coin ? "collect_discount" : "collect_coin", Player.Screen());
		Assert.Contains(coin ? "collect_coin [button] \"" + drawn.mCoinCount + "\"" : "collect_discount [button]", Player.Screen());
		Game.Click(coin ? "collect_coin" : "collect_discount", 3f);
		Assert.Equal(coins + drawn.mCoinCount, Data.GetInt("coins"));
		Assert.Equal(!coin, Data.GetBool("has_discount"));
		Assert.Equal("Home", Game.Top(game));
	}

	[Fact]
	public void ChestSlidesToTheMiddleOpensAndPaysWhatItDrewThenDaySevenDrawsItsOwnReward() {
		GameMain game = SignInDay(2);
		Game.Click("btn_ok");
		LoginRewardDialog chests = (LoginRewardDialog)game.GetTopLayer();
		// Day three's reward is drawn into LuckyConfig.mRewardBean when the dialog opens, before
		// any chest is picked: 50, 60 or 0 coins.
		RewardBean day3 = LuckyConfig.mRewardBean;
		Assert.Contains(day3.mCoinCount, new int[] { 50, 60, 0 });
		Assert.DoesNotContain("collect_", Player.Screen());
		// Picking the first chest makes the other two disappear within 0.1 seconds without opening
		// it, and a later click on the third chest changes nothing.
		Assert.True(Player.Click("chest_close_1"));
		Player.Step(0.1f);
		Assert.True(chests.m_ChestAnimators[1].GetBool("DisappearChest") && chests.m_ChestAnimators[2].GetBool("DisappearChest"));
		Assert.False(chests.m_ChestAnimators[0].GetBool("OpenChest"));
		Assert.DoesNotContain("collect_", Player.Screen());
		Player.Click("chest_close_3");
		Player.Run(1f);
		// After a second the chosen chest has slid to the middle (local position zero) and opened.
		Assert.Equal(Vector3.zero, chests.m_chest1.transform.localPosition);
		Assert.True(chests.m_ChestAnimators[0].GetBool("OpenChest"));
		Assert.False(chests.m_ChestAnimators[2].GetBool("OpenChest"));
		Collect(game, day3, 125);

		game = SignInDay(6);
		Game.Click("btn_ok");
		// Day seven draws from sRewards with 100, 120 or 0 coins. After collecting, the hint cost
		// is the discounted one only when a discount was drawn.
		Assert.Contains(LuckyConfig.mRewardBean, LuckyConfig.sRewards);
		Assert.Contains(LuckyConfig.mRewardBean.mCoinCount, new int[] { 100, 120, 0 });
		Game.Click("chest_close_2");
		Collect(game, LuckyConfig.mRewardBean, 125);
		PropUtil.getInstance().StartCheckHasDiscount();
		Assert.Equal(LuckyConfig.mRewardBean.mKind == RewardBean.KIND_DISCOUNT ? PropUtil.DISCOUNT_HINT_COST : PropUtil.HINT_COST, PropUtil.getInstance().m_HintCost);
	}
}
