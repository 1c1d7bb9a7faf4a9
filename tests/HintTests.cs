/*
 * Checks the hint, super hint and special hint props: their prices from coins, discounts,
 * campaigns and subscription, their free uses, and the Shop that opens when coins fall short.
 * Level starts fresh, closes the sign-in, marks the listed guides seen, applies the setup to
 * GameData and taps play, so each test begins on the game screen with the saved coins; unless set
 * otherwise these are a fresh start's 125, as the sums show. Assertions read LetterCell states,
 * GameData and the Player screen dump; the last test reads PromotionalGift's private listener list
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintTests {
	/// <summary>
	/// guide_special_word and guide_extra_words stay unset, unlike in the guide tests, so those
	/// guides can still appear.
	/// </summary>
	static readonly string[] GUIDES = { "guide_new_player", "guide_props", "guide_theme_unlock_1", "guide_theme_unlock_2",
		"guide_daily_challenge", "guide_special_prop", "super_prop_unlock_2" };

	static GameData Data {
		get { return GameData.GetInstance(); }
	}

	// A first start, its sign-in closed, the guides of other jobs seen, then the level played.
	static GameMain Level(int level, Action<GameData> setup = null) {
		GameMain game = Game.Start();
		Game.Click("close");
		Data.SetInt("level_finish", level - 1);
		foreach (string guide in GUIDES) {
			Data.SetBool(guide, true);
		}
		if (setup != null) {
			// Runs after the guide flags, so a setup can turn one back off, as the special hint
			// guide test does.
			setup(Data);
		}
		Game.Click("play", 3f);
		return game;
	}

	static List<LetterCell> Cells(GameMain game) {
		return new List<LetterCell>(game.GetComponentsInChildren<LetterCell>());
	}

	static int Count(string text, string part) {
		// Counts non-overlapping matches: "xaxa" split on "a" gives three pieces, so two matches.
		return text.Split(part).Length - 1;
	}

	static Color PriceColor(GameMain game, string hint) {
		// The first price label under the first object named after the prop.
		return SceneUtil.FindChild(SceneUtil.FindChild(game.gameObject, hint), "hint_price_text").GetComponent<Text>().color;
	}

	static string Stamp(DateTime time) {
		// An invariant pattern, so the campaign times in the cache come out the same whatever the
		// machine's culture.
		return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	[Fact]
	public void HintRevealsALetterForHundredCoinsAndOpensShopWhenShort() {
		GameMain game = Level(1);
		Assert.Contains("hint_price_text \"100\"", Player.Screen());
		Game.Click("hint");

		LetterCell cell = Assert.Single(Cells(game), c => c.letterState == LetterState.Hint);
		// 125 less the hint's 100.
		Assert.Equal(25, Data.GetInt("coins"));
		Assert.Contains("coin_text \"25\"", Player.Screen());
		Assert.Contains("letter \"" + char.ToUpper(cell.letter) + "\"", Player.Screen());
		// The hinted cell's position is saved as a leading space, then row and column.
		Assert.Equal(" " + cell.row + " " + cell.col, Data.GetString("last_level_hint_position"));

		// With 25 coins the second hint opens the Shop and takes nothing.
		Game.Click("hint");
		Assert.Equal("Shop", Game.Top(game));
		Assert.Equal(25, Data.GetInt("coins"));
	}

	[Fact]
	public void LoginDiscountHalvesTheHintPriceWithItsCountdown() {
		Level(1, d => {
			d.SetBool("has_discount", true);
			d.SetString("discount_end_time", DateTime.Now.AddMinutes(-10).ToString());
		});
		Assert.Contains("hint_price_text \"50\"", Player.Screen());
		Assert.Contains("hint_timer_text \"49M ", Player.Screen());
		Game.Click("hint");
		Assert.Equal(75, Data.GetInt("coins"));
	}

	[Fact]
	public void CachedHintCampaignInItsWindowSetsThePrice() {
		// The window runs from an hour ago to 30 hours ahead, so just under 30 hours are left,
		// shown as "1D 5H"; the price of 30 leaves 95 of 125.
		Level(1, d => d.SetString("hint_activity_config_cache", "{\"start_time\":\"" + Stamp(DateTime.Now.AddHours(-1))
			+ "\",\"end_time\":\"" + Stamp(DateTime.Now.AddHours(30)) + "\",\"price\":\"30\"}"));
		Assert.Contains("hint_price_text \"30\"", Player.Screen());
		Assert.Contains("hint_timer_text \"1D 5H\"", Player.Screen());
		Game.Click("hint");
		Assert.Equal(95, Data.GetInt("coins"));
	}

	[Fact]
	public void RevealedCoinCellFliesItsCoinOnceAlsoAfterARestart() {
		GameMain game = Level(5);
		Game.Swipe("rate");
		// The hinted cell at row 2, column 1 carries a coin, which flies in at once: 125 - 100 + 1
		// = 26.
		Game.Click("hint", 3f);

		LetterCell cell = Assert.Single(Cells(game), c => c.letterState == LetterState.Hint);
		Assert.Equal("2 1", cell.row + " " + cell.col);
		Assert.Equal(125 - 100 + 1, Data.GetInt("coins"));

		Game.Start(Game.DataFolder);
		Game.Click("play", 3f);
		// Finishing the level after the restart adds 3 and the hinted cell's coin is not paid
		// again, giving 29.
		Game.Swipe("tear", 5f);
		Assert.Equal(125 - 100 + 1 + 3, Data.GetInt("coins"));
	}

	[Fact]
	public void SuperHintShowsOnceUnlockedUsesAFreeUseFirstThenCoins() {
		Level(1);
		Assert.DoesNotContain("super_hint", Player.Screen());
		Data.SetBool("super_prop_unlock", true);
		// One free use and 600 coins: the free use reveals two letters and keeps the coins, the
		// paid one costs 560 and leaves 40, and the third tap with 40 opens the Shop.
		Data.SetInt("free_super_hint_count", 1);
		Data.SetInt("coins", 600);
		GameMain game = Game.Start(Game.DataFolder);
		Game.Click("play", 3f);
		Assert.Contains("free_hint_count \"1\"", Player.Screen());

		Game.Click("super_hint");
		Assert.Equal(2, Cells(game).FindAll(c => c.letterState == LetterState.Hint).Count);
		Assert.Equal(0, Data.GetInt("free_super_hint_count"));
		Assert.DoesNotContain("free_hint_count", Player.Screen());
		Assert.Equal(600, Data.GetInt("coins"));

		Game.Click("super_hint");
		Assert.Equal(40, Data.GetInt("coins"));
		Game.Click("super_hint");
		Assert.Equal("Shop", Game.Top(game));
	}

	[Fact]
	public void SubscriberPaysHalfForTheSuperHint() {
		Level(1, d => {
			d.SetBool("super_prop_unlock", true);
			d.SetInt("subscribed_sku_index", 11);
			d.SetInt("coins", 300);
		});
		// Half of the 560 paid in the test above: 300 - 280 leaves 20.
		Assert.Contains("hint_price_text \"280\"", Player.Screen());
		Game.Click("super_hint");
		Assert.Equal(20, Data.GetInt("coins"));
	}

	[Fact]
	public void SpecialHintGuideLeadsThroughPickAndConfirmForFree() {
		// The setup turns the special hint guide back on, since the guide list marks it seen.
		GameMain game = Level(8, d => d.SetBool("guide_special_prop", false));
		Assert.Equal("GuideSpecialHint1", Game.Top(game));

		Game.Click("special_hint", 1.5f);
		Assert.Equal("GuideSpecialHint2", Game.Top(game));
		// Five letter cells can be picked.
		Assert.Equal(5, Count(Player.Screen(), "bg_special [button]"));
		Assert.DoesNotContain("btn_cancel", Player.Screen());

		Game.Click("bg_special");
		Assert.Equal("GuideSpecialHint3", Game.Top(game));
		LetterCell picked = Assert.Single(Cells(game), c => c.Selected);
		Game.Click("btn_confirm");

		Assert.Equal("Crossword", Game.Top(game));
		Assert.Equal(LetterState.Hint, picked.letterState);
		Assert.DoesNotContain("bg_special", Player.Screen());
		Assert.DoesNotContain("btn_confirm", Player.Screen());
		// The guide's pick costs nothing: the coins stay at 125.
		Assert.Equal(125, Data.GetInt("coins"));
		Assert.True(Data.GetBool("guide_special_prop"));
	}

	[Fact]
	public void SpecialHintFreeUseThenCancelThenPaidPickThenShop() {
		GameMain game = Level(8, d => {
			d.SetInt("free_special_hint_count", 1);
			d.SetInt("coins", 300);
		});
		Game.Click("special_hint");
		// The free use is spent when the pick opens, and cancelling does not give it back.
		Assert.Equal(0, Data.GetInt("free_special_hint_count"));
		Assert.Equal(5, Count(Player.Screen(), "bg_special [button]"));
		Game.Click("btn_cancel");
		Assert.DoesNotContain("bg_special", Player.Screen());
		Assert.DoesNotContain("btn_confirm", Player.Screen());
		Assert.Equal(300, Data.GetInt("coins"));

		Game.Click("special_hint");
		// The paid use takes 200 when the pick opens, before a cell is chosen; with 100 left the
		// next tap opens the Shop.
		Assert.Equal(100, Data.GetInt("coins"));
		Game.Click("bg_special");
		LetterCell cell = Assert.Single(Cells(game), c => c.Selected);
		Game.Click("btn_confirm");
		Assert.Equal(cell, Assert.Single(Cells(game), c => c.letterState == LetterState.Hint));

		Game.Click("special_hint");
		Assert.Equal("Shop", Game.Top(game));
		Assert.Equal(100, Data.GetInt("coins"));
	}

	[Fact]
	public void AddCoinRefusesBadAmountsAndRecoloursPricesAndShakesTheLabel() {
		GameMain game = Level(8);
		CrosswordMain main = (CrosswordMain)game.GetTopLayer();
		// The colour a price gets when the coins do not cover it: with 125, the hint's 100 stays
		// white and the special hint's 200 turns red.
		Color red = new Color(1f, 26 / 255f, 26 / 255f, 1f);
		Assert.Equal(Color.white, PriceColor(game, "hint"));
		Assert.Equal(red, PriceColor(game, "special_hint"));

		// Zero and 1000001 are refused; so is 999900, which would bring the 125 held to 1000025;
		// and -126 would go below zero.
		Assert.False(main.AddCoin(0));
		Assert.False(main.AddCoin(1000001));
		Assert.False(main.AddCoin(999900));
		Assert.False(main.AddCoin(-126));
		Assert.Equal(125, Data.GetInt("coins"));

		Transform label = SceneUtil.FindChild(main.gameObject, "coin_text").transform;
		float x = label.localPosition.x;
		// Adding 100 shakes the coin label, which is back in place a second later; the 225 now
		// held covers the special hint's 200, so its price turns white.
		Assert.True(main.AddCoin(100, false));
		Player.Run(0.05f);
		Assert.NotEqual(x, label.localPosition.x);
		Player.Run(1f);
		Assert.Equal(x, label.localPosition.x);
		Assert.Equal(Color.white, PriceColor(game, "special_hint"));
		// Taking 200 leaves 25, below the hint's 100, so its price turns red.
		Assert.True(main.AddCoin(-200, false));
		Assert.Equal(red, PriceColor(game, "hint"));
		Assert.Contains("coin_text \"25\"", Player.Screen());
	}

	[Fact]
	public void DestroyedPropUtilLeavesTheGiftListeners() {
		// The static listener list is read once and checked across two starts; an equal count
		// after the second means the first scene's listener left when that scene was replaced.
		System.Collections.IList listeners = (System.Collections.IList)typeof(PromotionalGift)
			.GetField("mPromotionalGiftUpdateListeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Game.Start();
		int count = listeners.Count;
		Game.Start();
		Assert.Equal(count, listeners.Count);
	}
}
