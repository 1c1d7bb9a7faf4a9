/*
 * Plays the guides, the rate-us chain, themes and code redemption through Game and Player,
 * checking which layer is on top, the saved GameData flags and the screen dump. Level opens a
 * chosen level with every guide flag but one set, so only the guide under test can appear; its
 * setup callback runs after those flags and before the play tap, so it can override them. Host log
 * lines from Player.OnHostLog are gathered per test instance for the mail, market and theme-use
 * checks. Restarts use Game.Start on the same data folder, so saved flags decide whether a guide
 * comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Hooks and unhooks the static host log per instance, since xUnit builds a new instance for each
/// test.
/// </summary>
public class GuideTests : IDisposable {
	/// <summary>
	/// The saved flags of every guide that Level can mark seen; a guide left out of the list could
	/// still appear in any test.
	/// </summary>
	static readonly string[] GUIDES = { "guide_new_player", "guide_props", "guide_special_word", "guide_extra_words", "guide_theme_unlock_1",
		"guide_theme_unlock_2", "guide_daily_challenge", "guide_special_prop", "super_prop_unlock_2" };
	readonly List<string> mHost = new List<string>();

	public GuideTests() { Player.OnHostLog += mHost.Add; }

	public void Dispose() { Player.OnHostLog -= mHost.Add; }

	static GameData Data { get { return GameData.GetInstance(); } }

	// Level `level` from Home after its sign-in, every guide but `unseen` marked seen.
	static GameMain Level(int level, string unseen = "", Action setup = null) {
		GameMain game = Game.Start();
		Game.Click("close");
		// level - 1 finished levels make the play tap open `level` itself.
		Data.SetInt("level_finish", level - 1);
		foreach (string guide in GUIDES.Where(g => g != unseen)) {
			Data.SetBool(guide, true);
		}
		// Runs after the guide flags, so a setup can undo one of them or write other data the
		// level reads when it opens.
		if (setup != null) setup();
		Game.Click("play", 2f);
		return game;
	}

	static GameObject Find(GameMain game, string layer, string name) {
		// Looks only under a direct child of GameMain with the layer's name; a missing layer makes
		// transform.Find give null and the gameObject access throw.
		return SceneUtil.FindChild(game.transform.Find(layer).gameObject, name);
	}

	/// <summary>
	/// A substring test on the whole screen dump, so a part also matches longer names that contain
	/// it.
	/// </summary>
	static bool Shows(string part) { return Player.Screen().Contains(part); }

	[Fact]
	public void NewPlayerGuideTurnsItsThreePagesAndOnlyGotItSavesIt() {
		GameMain game = Level(1, "guide_new_player");
		Assert.True(Shows("page1") && !Shows("page2"));
		Game.Click("btn_next_1");
		Game.Click("btn_next_2");
		Assert.True(Shows("page3") && !Shows("page2") && !Shows("page1"));
		Game.Click("prev_page_2");
		Game.Click("prev_page_1");
		Assert.True(Shows("page1") && !Shows("page2"));
		// Closing by btn_close leaves the flag unsaved, so the restart below shows the guide
		// again.
		Game.Click("btn_close");
		Assert.Equal("Crossword", Game.Top(game));
		Assert.False(Data.GetBool("guide_new_player"));

		game = Game.Start(Game.DataFolder);
		// The restart's sign-in was already handled on this folder, so play is tapped at once.
		Game.Click("play", 2f);
		Assert.Equal("GuideNewPlayer", Game.Top(game));
	}

	[Fact]
	public void PropsGuideShowsAtLevel3AndIsSavedByItsButton() {
		GameMain game = Level(3, "guide_props");
		Assert.Equal("GuideProps", Game.Top(game));
		Game.Click("btn_positive");
		Assert.True(Data.GetBool("guide_props"));
		Assert.Equal("Crossword", Game.Top(game));
	}

	[Fact]
	public void SpecialWordGuideAtLevel10MasksAroundTheWord() {
		GameMain game = Level(10, "guide_special_word");
		Transform guide = game.GetTopLayer().transform;
		Assert.Equal("GuideSpecialWord", guide.name);
		List<LetterCell> cells = new List<LetterCell>();
		Assert.True(game.GetComponentInChildren<CrosswordPanel>().GetWordCells("tear", cells));
		// The first and last cells of "tear", in the guide's own space, give the hole's left,
		// right and vertical positions.
		Vector3 head = guide.InverseTransformPoint(cells[0].transform.position);
		Vector3 tail = guide.InverseTransformPoint(cells[3].transform.position);
		RectTransform left = SceneUtil.FindChildRectTransform(guide, "mask_left"), right = SceneUtil.FindChildRectTransform(guide, "mask_right");
		RectTransform top = SceneUtil.FindChildRectTransform(guide, "mask_top"), bottom = SceneUtil.FindChildRectTransform(guide, "mask_bottom");
		// The hole is the word's cells and 20 more on every side.
		Rect rect = ((RectTransform)cells[0].transform).rect;
		// Half a cell plus the 20 of padding; a 100 by 100 cell gives 70 on each side, so the left
		// mask must end 70 left of the first cell's centre.
		Vector2 half = new Vector2(rect.width / 2 + 20, rect.height / 2 + 20);
		// Each check takes a mask's centre plus or minus half its size as its edge toward the
		// hole, to three decimal places.
		Assert.Equal(head.x - half.x, left.anchoredPosition.x + left.sizeDelta.x / 2, 3);
		Assert.Equal(tail.x + half.x, right.anchoredPosition.x - right.sizeDelta.x / 2, 3);
		Assert.Equal(head.y + half.y, top.anchoredPosition.y - top.sizeDelta.y / 2, 3);
		Assert.Equal(head.y - half.y, bottom.anchoredPosition.y + bottom.sizeDelta.y / 2, 3);
		Game.Click("btn_positive");
		Assert.True(Data.GetBool("guide_special_word"));
	}

	[Fact]
	public void BonusWordGuideMasksAroundTheBonusWordsButton() {
		GameMain game = Level(2, "guide_extra_words");
		// Finding the bonus word "ate" on level 2 brings up the bonus-word guide.
		Game.Swipe("ate", 2f);
		Assert.Equal("GuideExtraWords", Game.Top(game));
		foreach (string side in new[] { "top", "left", "right", "bottom" }) {
			Assert.NotNull(Find(game, "GuideExtraWords", "mask_" + side));
		}
		// The hole between the side masks is the button's width.
		float left = Find(game, "GuideExtraWords", "mask_left").GetComponent<RectTransform>().offsetMax.x;
		// offsetMax.x is the left mask's right edge and offsetMin.x the right mask's left edge, so
		// their difference is the hole's width.
		Assert.Equal(120f, Find(game, "GuideExtraWords", "mask_right").GetComponent<RectTransform>().offsetMin.x - left);
		// The modal guide keeps swipes from the keyboard under it.
		Game.Swipe("eat");
		Game.Swipe("tea");
		// level_finish is still 1 from Level(2), so the two swipes that would finish the level
		// never got through.
		Assert.Equal(1, Data.GetInt("level_finish"));
		Game.Click("btn_positive");
		Assert.True(Data.GetBool("guide_extra_words"));
	}

	[Fact]
	public void DailyChallengeGuideAtLevel7LeadsThroughTheMenuToTheChallenge() {
		GameMain game = Level(7, "guide_daily_challenge");
		Assert.Equal("GuideDailyChallengeUnlock", Game.Top(game));
		// The flag is saved as soon as the first guide shows, before any button is tapped.
		Assert.True(Data.GetBool("guide_daily_challenge"));
		Game.Click("btn_positive");
		Assert.Equal("GuideDailyChallenge1", Game.Top(game));
		Game.Click("menu");
		Assert.Equal("GuideDailyChallenge2", Game.Top(game));
		// The second guide lies over the Menu layer opened by the tap.
		Assert.Equal("Menu", game.GetUnderLayer().name);
		Game.Click("challenge");
		Assert.Equal("DailyChallenge", Game.Top(game));
		// The second guide is deactivated, not removed, once the challenge opens.
		Assert.False(game.transform.Find("GuideDailyChallenge2").gameObject.activeSelf);
	}

	[Fact]
	public void SuperHintGuideShowsOnceOnTheGameScreenAfterTheUnlock() {
		// The setup also unlocks the super hint, which is what shows this guide.
		GameMain game = Level(2, "super_prop_unlock_2", () => Data.SetBool("super_prop_unlock", true));
		Assert.Equal("GuideSuperPropUnlock1", Game.Top(game));
		Game.Click("btn_positive");
		Assert.True(Shows("super_hint [button]"));
		game = Game.Start(Game.DataFolder);
		Game.Click("play", 2f);
		// The saved flag keeps the guide from coming back after a restart.
		Assert.Equal("Crossword", Game.Top(game));
	}

	[Fact]
	public void FinishingLevel12StartsTheRateChainWhichEndsInAFeedbackMail() {
		GameMain game = Level(12);
		Game.Swipe("tea");
		// Finishing level 12 starts the rate chain's clock; the longer wait lets the completion
		// screen settle.
		Game.Swipe("eat", 6f);
		Assert.True(Data.GetLong("guide_rate_start_time") > 0);
		Game.Click("btn_ok", 2f);
		Assert.Equal("GuideHavingFun", Game.Top(game));
		// Each showing of the chain raises this count.
		Assert.Equal(1, Data.GetInt("guide_rate_show_count"));
		Game.Click("btn_positive");
		Assert.Equal("GuideRateUs", Game.Top(game));
		// Declining to rate leads to the feedback guide rather than closing the chain.
		Game.Click("btn_negative");
		Assert.Equal("GuideFeedback", Game.Top(game));
		Player.SetInputText("feedback_text", "more levels");
		Game.Click("btn_positive");
		// The feedback is sent as a mail that reaches the host log with the typed text.
		Assert.Contains("feedback mail: more levels", mHost);
		Assert.True(Data.GetBool("guide_rate_finished"));
		Assert.Equal("Complete", Game.Top(game));
	}

	[Fact]
	public void RateChainWaitsTwoDaysBetweenShowingsAndRatingOpensTheMarket() {
		long now = TimeUtil.GetCurrentTimeStamp();
		// The chain has started and was last shown one day ago, too soon for another showing after
		// this level.
		GameMain game = Level(4, "", () => {
			Data.SetLong("guide_rate_start_time", now);
			Data.SetLong("guide_rate_last_show_time", now - TimeUtil.MILLISECONDS_IN_DAY);
		});
		Game.Swipe("top");
		Game.Swipe("stop", 3f);
		Assert.Equal("Complete", Game.Top(game));

		// Back to three finished levels so the restart replays level 4; the last showing now lies
		// two days back, which is enough.
		Data.SetInt("level_finish", 3);
		Data.SetLong("guide_rate_last_show_time", now - 2 * TimeUtil.MILLISECONDS_IN_DAY);
		game = Game.Start(Game.DataFolder);
		Game.Click("play", 2f);
		Game.Swipe("top");
		Game.Swipe("stop", 3f);
		Assert.Equal("GuideHavingFun", Game.Top(game));
		Game.Click("btn_positive");
		// The first tap accepts GuideHavingFun, the second rates on GuideRateUs.
		Game.Click("btn_positive");
		Assert.Contains("market: store page opened", mHost);
		Assert.True(Data.GetBool("guide_rate_finished"));
		Assert.Equal("Complete", Game.Top(game));
	}

	static string Background(GameMain game, string layer) {
		// The name of the sprite on the layer's theme_bg image.
		return Find(game, layer, "theme_bg").GetComponent<Image>().sprite.name;
	}

	[Fact]
	public void ThemeGuideAtLevel5SelectsTheThemeLevel4MadeNewAndItStaysInUse() {
		GameMain game = Level(4, "guide_theme_unlock_1");
		Game.Swipe("top");
		Game.Swipe("stop", 5f);
		// Finishing level 4 makes theme 1 selectable but leaves the background on b0 until the
		// guide.
		Assert.Equal("b0", Background(game, "Complete"));
		Assert.Equal((int)ThemeManager.ThemeState.SELECTABLE, Data.GetIntInArray("gd_theme_state", 1));
		Game.Click("next", 2f);
		// The guide comes on the way to level 5, after the next tap.
		Assert.Equal("GuideThemeUnlock", Game.Top(game));
		Assert.Equal("s1", Find(game, "GuideThemeUnlock", "theme").GetComponent<Image>().sprite.name);
		Game.Click("btn_positive");
		Assert.Equal("b1", Background(game, "Crossword"));
		Assert.Equal("b1", Background(game, "Complete"));
		Assert.Equal(1, Data.GetInt("selected_theme_id"));
		// Theme 0, left behind, takes state 101, the state an owned theme not in use shows in the
		// list test below.
		Assert.Equal(101, Data.GetIntInArray("gd_theme_state", 0));

		Game.Swipe("rate");
		Game.Swipe("tear", 5f);
		Assert.Equal("Complete", Game.Top(game));
		// After level 5 theme 1 holds 103 and theme 2 is still untouched at 0.
		Assert.Equal(103, Data.GetIntInArray("gd_theme_state", 1));
		Assert.Equal(0, Data.GetIntInArray("gd_theme_state", 2));
	}

	[Fact]
	public void ThemeGuideAtLevel8TakesOverTheCurrentTheme() {
		// Theme 1 starts as the current theme at 103, and the guide swaps the states: theme 1
		// drops to 101, theme 2 takes 103.
		GameMain game = Level(8, "guide_theme_unlock_2", () => Data.SetIntInArray("gd_theme_state", 1, 103));
		Assert.Equal("s2", Find(game, "GuideThemeUnlock", "theme").GetComponent<Image>().sprite.name);
		Game.Click("btn_positive");
		Assert.Equal(101, Data.GetIntInArray("gd_theme_state", 1));
		Assert.Equal(103, Data.GetIntInArray("gd_theme_state", 2));
		Assert.Equal("b2", Background(game, "Crossword"));
	}

	[Fact]
	public void MenuRedDotForANewThemeIsClearedByMenuThenThemeAndComesBackForASelectableTheme() {
		// The theme store's first answer is a newer theme version than none: the red dot comes on.
		GameMain game = Level(1);
		Assert.True(Find(game, "Crossword", "red_dot").activeSelf);
		// The store's version is saved, so the dot needs no second answer to stay lit.
		Assert.Equal(1, Data.GetInt("theme_current_version"));
		Game.Click("menu");
		// Opening the menu moves the mark from the game screen's dot to the NEW label on the theme
		// entry.
		Assert.False(Find(game, "Crossword", "red_dot").activeSelf);
		Assert.Contains("red_dot \"NEW\"", Player.Screen());
		Game.Click("theme");
		Assert.Equal("ThemeShop", Game.Top(game));
		Game.Click("close");
		Assert.Equal("Crossword", Game.Top(game));
		Assert.DoesNotContain("red_dot", Player.Screen());

		// A new theme lights the dot until the theme list has shown it.
		Data.SetIntInArray("gd_theme_state", 3, (int)ThemeManager.ThemeState.SELECTABLE);
		Game.Click("menu");
		Assert.Contains("red_dot \"NEW\"", Player.Screen());
		Game.Click("theme");
		Assert.Equal("NEW", ThemeText(game, 3));
		Game.Click("close");
		Assert.DoesNotContain("red_dot", Player.Screen());
		// Showing the list turns the selectable theme into an owned one, 101, which removes the
		// dot.
		Assert.Equal(101, Data.GetIntInArray("gd_theme_state", 3));
	}

	static string ThemeText(GameMain game, int id) {
		// The state label in the theme list's row for `id`: "IN USE", empty for an owned theme, or
		// the unlock level of a locked one.
		return Find(game, "ThemeShop", "theme_" + id).transform.Find("state").GetComponent<Text>().text;
	}

	[Fact]
	public void ThemeListUsesAnOwnedThemeEverywhereAndALockedOneOnlyDuringASubscription() {
		GameMain game = Level(1);
		// Theme 2 becomes owned, so its row shows an empty label.
		Data.SetIntInArray("gd_theme_state", 2, 101);
		Game.Click("menu");
		Game.Click("theme");
		Assert.Equal("IN USE", ThemeText(game, 0));
		Assert.Equal("", ThemeText(game, 2));
		Assert.Equal("Lv 12", ThemeText(game, 3));
		// Tapping the locked theme 3 changes neither the selection nor its label.
		Game.Click("theme_3");
		Assert.Equal(0, Data.GetInt("selected_theme_id"));
		Assert.Equal("Lv 12", ThemeText(game, 3));

		Game.Click("theme_2");
		Assert.Equal("IN USE", ThemeText(game, 2));
		Assert.Equal("", ThemeText(game, 0));
		Assert.Equal(101, Data.GetIntInArray("gd_theme_state", 0));
		Assert.Equal(2, Data.GetInt("selected_theme_id"));
		Assert.Equal("b2", Background(game, "Crossword"));
		// Using a theme writes a host log line naming word_themes_use with the tab.
		Assert.Contains(mHost, line => line.Contains("word_themes_use") && line.Contains("tab=2"));

		// After the call to BillingManager's Test, tapping theme 3 uses it and theme 2 drops back
		// to owned.
		GameObject.Find("BillingManager").GetComponent<BillingManager>().Test();
		Game.Click("theme_3");
		Assert.Equal("IN USE", ThemeText(game, 3));
		Assert.Equal(101, Data.GetIntInArray("gd_theme_state", 2));
		Assert.Equal("b3", Background(game, "Crossword"));
	}

	[Fact]
	public void RedeemedCoinsFlyInOnTheGameScreen() {
		// sAddCoin is static and Game.Start does not clear it, so a value left by another test
		// would add coins here.
		SupportMain.sAddCoin = 0;
		GameMain game = Level(1);
		Game.Click("pause");
		Game.Click("support");
		Player.SetInputText("code", "WELCOME100");
		Game.Click("ok");
		Assert.Contains("redeem: WELCOME100 -> coin/100", mHost);
		Assert.Equal("RedeemCoinDialog", Game.Top(game));
		Assert.Equal("Crossword", game.GetUnderLayer().name);
		// The saved coins rise at once from 125 to 225 and the pending amount is used up, while
		// the label still counts through the flying coins: 220 after 0.1 s, 225 after three more
		// seconds.
		Game.Click("btn_positive", 0.1f);
		Assert.Equal(0, SupportMain.sAddCoin);
		Assert.Contains("coin_text \"220\"", Player.Screen());
		Player.Run(3f);
		Assert.Contains("coin_text \"225\"", Player.Screen());
		Assert.Equal(225, Data.GetInt("coins"));
	}
}
