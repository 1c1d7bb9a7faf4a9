/*
 * Tests the shop, the subscription, gift offers, the piggy bank and gift bundle downloads, reading
 * results from GameData, the screen dump and the host log. sLog is static and filled by one
 * handler attached in the static constructor, so it collects lines across tests, and Restart
 * clears it before each start. Most tests start once, close the sign-in, then Restart on the same
 * folder so the sign-in does not show again. A buy is reported not bought unless
 * NativeHost.PayNextPurchase is called before the click.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Com.FQ.AdSdk;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ShopTests {
	static readonly List<string> sLog = new List<string>();
	static ShopTests() { Player.OnHostLog += sLog.Add; }

	static GameData Data { get { return GameData.GetInstance(); } }
	static string Screen { get { return Player.Screen(); } }
	/// <summary>
	/// Looks BillingManager up by object name on each access, so after a restart it reaches the
	/// current start's object.
	/// </summary>
	static BillingManager Billing { get { return GameObject.Find("BillingManager").GetComponent<BillingManager>(); } }

	// Starts the same player again (the sign-in was shown today already), with the host log from then on.
	static GameMain Restart(int finished = -1) {
		// A negative finished, the default, leaves level_finish unchanged.
		if (finished >= 0) Data.SetInt("level_finish", finished);
		sLog.Clear();
		return Game.Start(Game.DataFolder);
	}

	// The level after the finished ones from Home, its guides seen.
	static void Play() {
		foreach (string guide in new[] { "guide_new_player", "guide_props", "guide_theme_unlock_1", "guide_theme_unlock_2",
				"guide_daily_challenge", "guide_special_prop" }) {
			Data.SetBool(guide, true);
		}
		Game.Click("play", 2f);
	}

	// The Shop from the game screen's coins.
	static void Shop() {
		Play();
		Game.Click("coin_add");
	}

	static void Drag(ScrollPicker picker, float dx) {
		// One event carries the horizontal delta through begin, drag and end. The second of run
		// time after the release lets the picker settle on a gift.
		PointerEventData e = new PointerEventData { delta = new Vector2(dx, 0) };
		picker.OnBeginDrag(e);
		picker.OnDrag(e);
		// A frame passes before the release, as on a screen.
		Player.Step(1f / 30);
		picker.OnEndDrag(e);
		Player.Run(1f);
	}

	[Fact]
	public void PackSendsItsSheetRowAndOnlyAPaidBuyTheUserStartedAddsCoins() {
		Game.Start();
		Game.Click("close");
		GameMain game = Restart(6);
		Assert.Contains("ad: banner shown, module 7916", sLog);
		Shop();

		// The host declines the first buy, so coins stay 125. After PayNextPurchase the same
		// button adds 500, giving 625, with the ValratorCoin clone present during the flight and
		// gone three seconds later.
		Game.Click("button_coin_500");
		Assert.Contains("purchase: word.coin_500 (index 2) not bought", sLog);
		Assert.Equal(125, Data.GetInt("coins"));

		NativeHost.PayNextPurchase();
		Game.Click("button_coin_500", 0.2f);
		Assert.NotNull(GameObject.Find("ValratorCoin(Clone)"));
		Player.Run(3f);
		Assert.Null(GameObject.Find("ValratorCoin(Clone)"));
		Assert.Contains("coin_text \"625\"", Screen);

		// A paid answer for a buy the user did not start here (a restore) credits nothing.
		Billing.HandleMessage("{\"what\":4005,\"arg1\":3,\"arg2\":1,\"extra\":\"word.coin_1200\"}");
		Assert.Equal(625, Data.GetInt("coins"));

		NativeHost.PayNextPurchase();
		// Buying remove_ads saves the flag and replaces the button with the purchased label; after
		// closing back to the crossword no banner is shown.
		Game.Click("button_remove_ads");
		Assert.True(Data.GetBool("remove_ads"));
		Assert.Contains("purchased \"PURCHASED\"", Screen);
		Assert.DoesNotContain("button_remove_ads", Screen);
		sLog.Clear();
		Game.Click("close", 2f);
		Assert.Equal("Crossword", Game.Top(game));
		Assert.DoesNotContain(sLog, line => line.StartsWith("ad: banner shown"));
	}

	[Fact]
	public void StartQueryEndsTheSubscriptionAndItsDailyRewardShowsOnce() {
		GameMain game = Game.Start();
		Game.Click("close");
		// Billing.Test puts the player in a subscription before theme 3 is selected.
		Billing.Test();
		Assert.True(BillingManager.IsInSubsciption());
		Data.SetInt("selected_theme_id", 3);

		game = Restart();
		// The restart pays the signup gifts once: 125 + 2000 gives 2125 coins, plus one free super
		// hint and three special hints.
		Assert.Equal("SignupGiftsDialog", Game.Top(game));
		Assert.Equal(2125, Data.GetInt("coins"));
		Assert.Equal(1, Data.GetInt("free_super_hint_count"));
		Assert.Equal(3, Data.GetInt("free_special_hint_count"));
		// The host's start query answered "sku|0": the subscription is over.
		Assert.False(BillingManager.IsInSubsciption());
		// Ending the subscription sets the theme back to 0, writes both theme states and sets the
		// renew guide flag.
		Assert.Equal(0, Data.GetInt("selected_theme_id"));
		Assert.Equal(103, Data.GetIntInArray("gd_theme_state", 0));
		Assert.Equal(102, Data.GetIntInArray("gd_theme_state", 1));
		Assert.True(Data.GetBool("guide_theme_subs_renew"));

		// A new subscription the same day restarts to Home, so the signup gifts do not repeat.
		Billing.Test();
		game = Restart();
		Assert.Equal("Home", Game.Top(game));

		Billing.Test();
		// With the last reward day set to yesterday, the daily VIP gift shows: 4 super hints, so 1
		// + 4 = 5 are stored, and coins are unchanged.
		Data.SetInt("subscribe_recent_reward_dayhash", PropUtil.GetTodayHash() - 1);
		game = Restart();
		Assert.Equal("VIPGiftsDialog", Game.Top(game));
		Assert.Contains("super_hint_num \"4\"", Screen);
		Assert.Equal(5, Data.GetInt("free_super_hint_count"));
		Assert.Equal(2125, Data.GetInt("coins"));
	}

	[Fact]
	public void SubscriptionOpensFromTheShopAndOnceAtStart() {
		GameMain game = Game.Start();
		Game.Click("close");
		Shop();
		Game.Click("subscription");
		Assert.Equal("Subscription", Game.Top(game));
		Assert.DoesNotContain("home_content", Screen);
		Game.Click("link_gp");
		Game.Click("link_tos");
		Game.Click("link_pp");
		Assert.Contains("OpenURL https://support.google.com/googleplay/answer/7018481", sLog);
		Assert.Contains("OpenURL http://terms.example/service.html", sLog);
		Assert.Contains("OpenURL http://terms.example/privacy.html", sLog);
		Game.Click("btn_try");
		Assert.Contains("purchase: word.subscription (index 11) not bought", sLog);
		Assert.Equal("Subscription", Game.Top(game));
		Game.Click("btn_close");
		Assert.Equal("Shop", Game.Top(game));

		// SubsShowUpOnStart makes the subscription screen open at start. It is static, so finally
		// resets it to null for later tests.
		NativeHost.SubsShowUpOnStart = true;
		try {
			game = Restart(6);
			Assert.Equal("Subscription", Game.Top(game));
			Assert.Contains("home_content", Screen);
			// Close is not clickable at first and works after 1.1 seconds. Closing shows the full
			// screen ad, and a further start opens on Home because the screen shows once.
			Assert.False(Player.Click("btn_close"));
			Player.Run(1.1f);
			Assert.DoesNotContain("ad: full screen shown and closed, module 7922", sLog);
			Game.Click("btn_close");
			Assert.Contains("ad: full screen shown and closed, module 7922", sLog);
			Assert.Equal("Home", Game.Top(Restart()));
		} finally {
			NativeHost.SubsShowUpOnStart = null;
		}
	}

	[Fact]
	public void GiftCarouselShowsGrowthAndPromotionalGiftsAndMoves() {
		Game.Start();
		Game.Click("close");
		GameMain game = Restart(39);
		// A level started with 39 finished opens the three growth gifts and shows the highest one's dialog.
		Play();
		Assert.Equal("GrowthGiftDialog3", Game.Top(game));
		// 48 hours from its start: 47H 59M, or 48H 0M when read in the millisecond it started.
		Assert.Matches("time_text \"(47H 59M|48H 0M)\"", Screen);
		Game.Click("btn_buy");
		Assert.Contains("purchase: word.growth_gift_lv3 (index 10) not bought", sLog);
		Game.Click("btn_close");
		Game.Click("coin_add");
		// The shop's carousel starts on the first of four gifts, shows its end time and has no
		// working left arrow.
		Assert.Contains("gift_content_title \"1/4\"", Screen);
		Assert.Contains("lv1_time_text \"OFFER ENDS IN: 1D, 23H\"", Screen);
		Assert.False(Player.Click("gift_button_left"));

		Game.Click("gift_button_right");
		Assert.Contains("gift_content_title \"2/4\"", Screen);
		ScrollPicker picker = GameObject.Find("gift_scroll").GetComponent<ScrollPicker>();
		// A 400-unit fling moves from the second gift to the third.
		Drag(picker, -400);
		Assert.Contains("gift_content_title \"3/4\"", Screen);
		// A short fling leaves the next gift too far from the centre to move on.
		Drag(picker, -20);
		Assert.Contains("gift_content_title \"3/4\"", Screen);
		Game.Click("gift_button_left");
		Assert.Contains("gift_content_title \"2/4\"", Screen);

		Game.Click("button_promotional_gift");
		Assert.Contains("purchase: com.freeword.scramble.promotional_gift (index -1) not bought", sLog);
		// A paid growth gift adds 1000 coins (1125 in all), is marked bought and leaves the
		// carousel, which then reads 2 of 3.
		NativeHost.PayNextPurchase();
		Game.Click("button_growth_lv1", 2f);
		Assert.True(Data.GetBool("growth_gift_lv1_buyed"));
		Assert.Equal(1125, Data.GetInt("coins"));
		Assert.Contains("gift_content_title \"2/3\"", Screen);
	}

	[Fact]
	public void GiftEntranceShowsTheTimeLeftAtEachMinutesTick() {
		Game.Start();
		Game.Click("close");
		Game.Click("play", 2f);
		Assert.Contains("time_text \"1D 23H\"", Screen);
		// As 46 and a half hours later.
		typeof(PromotionalGift).GetProperty("m_EndTime").SetValue(null, System.DateTime.Now.AddMinutes(90));
		// m_EndTime is a static property, so reflection sets it with a null target; after a
		// minute's tick the entrance reads 0D 1H.
		Player.Run(60f);
		Assert.Contains("time_text \"0D 1H\"", Screen);
	}

	// Level 9 played from Home and finished with 4 points, which go to the piggy bank.
	static void FinishLevel9() {
		Play();
		Game.Swipe("top");
		Game.Swipe("stop", 7f);
	}

	[Fact]
	public void FullPiggyBankPaysOutThenACoinCostsMorePointsAndTheEnoughStateSellsTheBank() {
		Game.Start();
		Game.Click("close");
		Data.SetInt("piggy_bank_coin", 49);
		GameMain game = Restart(8);
		FinishLevel9();
		// 2 points a coin: 51 coins, of which the bank keeps 50.
		Assert.Equal(50, Data.GetInt("piggy_bank_coin"));
		Assert.Equal("PiggyBankComplete", Game.Top(game));
		// Collecting pays the 50 banked coins, taking 125 to 175, and empties the bank.
		Game.Click("btn_get_coins", 4f);
		Assert.Equal(175, Data.GetInt("coins"));
		Assert.Equal(0, Data.GetInt("piggy_bank_coin"));
		Assert.Equal("Complete", Game.Top(game));

		Data.SetInt("piggy_bank_coin", 30);
		game = Restart(8);
		// The gift's own dialog opens at start once 8 levels are unlocked.
		Game.Click("btn_close");
		FinishLevel9();
		// 3 points a coin after one pay-out.
		Assert.Equal(31, Data.GetInt("piggy_bank_coin"));
		// 248 and 930 are the 31 banked coins times 8 and times 30.
		Assert.Contains("x8_coins \"248\"", Screen);
		Assert.Contains("x30_coins \"930\"", Screen);
		// The declined buy leaves both the bank and the coins unchanged.
		Game.Click("btn_buy_x8");
		Assert.Contains("purchase: word.piggy_bank_x8 (index 12) not bought", sLog);
		Assert.Equal(31, Data.GetInt("piggy_bank_coin"));
		Assert.Equal(175, Data.GetInt("coins"));
		Game.Click("btn_close", 2f);
		Assert.Equal("Complete", Game.Top(game));
	}

	[Fact]
	public void DamagedGiftBundleFailsItsMd5AndIsDownloadedAgain() {
		Game.Start();
		string bundle = Path.Combine(Game.DataFolder, "PromotionalGift", "gift_activity", "gift_bundle.json");
		string good = File.ReadAllText(bundle);
		// Overwriting the saved bundle with {} makes the next start see a damaged file and fetch
		// it again, so the text matches the saved one.
		File.WriteAllText(bundle, "{}");
		Game.Start(Game.DataFolder);
		Assert.Equal(good, File.ReadAllText(bundle));
	}

	[Fact]
	public void UnreachableGiftBundleIsTriedFiveRounds() {
		// Binding to port 0 picks a free port, which is released so the HttpListener can take it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		int requests = 0;
		// A background thread answers each request with 404 and counts it. server.Stop in finally
		// makes GetContext throw, which ends the loop.
		new Thread(() => {
			try {
				while (true) {
					HttpListenerContext c = server.GetContext();
					Interlocked.Increment(ref requests);
					c.Response.StatusCode = 404;
					c.Response.Close();
				}
			} catch (System.Exception) {
			}
		}) { IsBackground = true }.Start();
		try {
			// A second start finds its bundle in place, so this campaign's bundle has all five rounds.
			Game.Start();
			Game.Start(Game.DataFolder);
			// The campaign config sent to the PromotionalGift object points the bundle url at the
			// local server.
			GameObject.Find("PromotionalGift").SendMessage("OnGetPromotionalGiftConfig", "gift_activity,{\"AssetBundle\":{"
				+ "\"file_name\":\"b.json\",\"url\":\"" + url + "b.json\",\"md5\":\"0\",\"start_time\":\"2000-01-01\",\"end_time\":\"2999-01-01\"},"
				+ "\"Hint\":{\"start_time\":\"2000-01-01\",\"end_time\":\"2000-01-02\",\"price\":\"50\"}}");
			// Steps 1/30 second frames with 5 ms sleeps for up to 500 rounds, and at least 100
			// even after five requests, so a sixth try would still be counted.
			for (int i = 0; i < 500 && (requests < 5 || i < 100); i++) {
				Thread.Sleep(5);
				Player.Step(1f / 30);
			}
			Assert.Equal(5, requests);
		} finally {
			server.Stop();
		}
	}
}
