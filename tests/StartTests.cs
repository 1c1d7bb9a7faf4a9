/*
 * Checks that a first start on fresh data shows the sign-in over Home, and that a second start on
 * the same folder the same day skips it.
 */
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void FirstStartShowsSignInOverHomeWithFreshData() {
		GameMain game = Game.Start();

		Assert.Equal("SignInDialog", Game.Top(game));
		Assert.Equal("Home", game.GetUnderLayer().name);
		Assert.Equal(125, GameData.GetInstance().GetInt("coins"));
		// The saved version is stamped with the current data version.
		Assert.Equal(KeyDef.GD_CURRENT_VERSION, GameData.GetInstance().GetInt("version"));
	}

	[Fact]
	public void SignInShowsOnceADay() {
		GameMain game = Game.Start();
		Game.Click("close");
		Assert.Equal("Home", Game.Top(game));

		game = Game.Start(Game.DataFolder);
		Assert.Equal("Home", Game.Top(game));
		Assert.Contains("coin_text \"125\"", Player.Screen());
	}
}
