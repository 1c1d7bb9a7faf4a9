/*
 * Tests level play from start to finish through the Game and Player helpers. Each test starts a
 * game, sets progress in the single GameData instance reached through Data, and presses play. It
 * then swipes words, clicks buttons and advances time. Results are read from the played sounds,
 * the screen dump and saved keys. Play builds the GameMain that Crossword and Shown search, and
 * values set before the click on play are what the level reads.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayLevelTests {
	static GameData Data { get { return GameData.GetInstance(); } }

	// Home's play after `finished` levels; guides of later levels marked seen unless asked for.
	static GameMain Play(int finished, bool guides = false) {
		// On fresh data Game.Start opens the sign-in over Home, so close is clicked before any key
		// is changed.
		GameMain game = Game.Start();
		Game.Click("close");
		// level_finish is set before play is clicked, so play opens the level after that count: 0
		// gives LEVEL 1 and 4 gives the level whose special-word flag sits at index 5.
		Data.SetInt("level_finish", finished);
		if (!guides) {
			foreach (string key in new[] { "guide_theme_unlock_1", "guide_theme_unlock_2", "guide_daily_challenge", "guide_special_prop", "guide_extra_words", "guide_rate_finished" }) {
				Data.SetBool(key, true);
			}
		}
		Game.Click("play", 2f);
		return game;
	}

	static string LastSound() {
		// The last entry of the sound source's played list is the most recently played sound name.
		return GameMain.m_SoundAudioSource.played.Last();
	}

	static CrosswordMain Crossword(GameMain game) {
		return game.transform.Find("Crossword").GetComponent<CrosswordMain>();
	}

	static int Shown(GameMain game) {
		// Counts panel cells in any state but Hidden, so revealed and hinted letters both count:
		// after cat on level 1 it is 3, and after a hint it is 4.
		return Crossword(game).m_Panel.GetComponentsInChildren<LetterCell>().Count(c => c.letterState != LetterState.Hidden);
	}

	[Fact]
	public void FoundWordIsRevealedAndSavedAndReportsExistWhenSpelledAgain() {
		GameMain game = Play(0);
		Assert.Equal("GuideNewPlayer", Game.Top(game));
		Game.Click("btn_gotit");
		Assert.True(Data.GetBool("guide_new_player"));
		Assert.Contains("title \"LEVEL 1\"", Player.Screen());

		// Pointer events are used here instead of Swipe so the current word can be read
		// mid-gesture: it reads CA after two letters and is gone once the word is taken.
		Player.PointerDown("c");
		Player.PointerEnter("a");
		Assert.Contains("CurrentWord \"CA\"", Player.Screen());
		Player.PointerEnter("t");
		Player.PointerUp("t");
		Player.Run(1f);
		Assert.Equal("spell_correct", LastSound());
		Assert.DoesNotContain("CurrentWord", Player.Screen());
		Assert.Equal(3, Shown(game));
		Assert.Contains("letter \"T\"", Player.Screen());
		// The found word is saved at once. Spelling it again plays the exist sound, leaves the
		// saved words unchanged and keeps the crossword on top.
		Assert.Equal("cat", Data.GetString("last_level_selected_words"));

		Game.Swipe("cat");
		Assert.Equal("spell_word_exist", LastSound());
		Assert.Equal("cat", Data.GetString("last_level_selected_words"));
		Assert.Equal("Crossword", Game.Top(game));
	}

	[Fact]
	public void WrongWordBreaksTheCombo() {
		Play(1);
		Game.Swipe("eat");
		Game.Swipe("tae");
		Assert.Equal("spell_error", LastSound());
		// The error between eat and tea resets the combo, so the score after tea reads 2.
		Game.Swipe("tea", 0.5f);
		Assert.Contains("score \"2\"", Player.Screen());
	}

	[Fact]
	public void ComboScoreAddsUpAndTheChapterEndPaysItsReward() {
		// Level 4 ends with top and stop: two words in a row score 4 and show the combo word.
		GameMain game = Play(3);
		Game.Swipe("top");
		Game.Swipe("stop", 0.5f);
		Assert.Contains("score \"4\"", Player.Screen());
		Assert.Contains("combo_word \"Great!\"", Player.Screen());

		// Level 4 is a chapter's end, so Complete stores level_finish 4 and total_score 4, and the
		// bar fills to 1 with a reward of 20.
		Player.Run(2f);
		Assert.Equal("Complete", Game.Top(game));
		Assert.Equal(4, Data.GetInt("level_finish"));
		Assert.Contains("score \"4\"", Player.Screen());
		Assert.Equal(4, Data.GetInt("total_score"));
		Player.Run(2f);
		Assert.Equal(1f, game.GetComponentInChildren<CompleteMain>().m_Bar.fillAmount);
		Assert.Contains("coin_text3 \"20\"", Player.Screen());
		// Coins are still 125 here; the 20 is credited once next is clicked, making 145.
		Assert.Equal(125, Data.GetInt("coins"));

		// `next` before the reward's coins fly pays it once, and so does the next chapter's end.
		Game.Click("next", 3f);
		Assert.Equal(145, Data.GetInt("coins"));
		Assert.Contains("title \"LEVEL 5\"", Player.Screen());
		// Levels 5 to 8 are each finished with two words and left with next. 169 is 145 plus the 4
		// coins of level 5's special word (as in the special-word test) plus the second chapter
		// end's 20.
		foreach (string[] words in new[] { new[] { "rate", "tear" }, new[] { "cat", "act" }, new[] { "eat", "tea" }, new[] { "dog", "god" } }) {
			Game.Swipe(words[0]);
			Game.Swipe(words[1], 4f);
			Game.Click("next", 2f);
		}
		Assert.Contains("title \"LEVEL 9\"", Player.Screen());
		Assert.Equal(145 + 4 + 20, Data.GetInt("coins"));
	}

	[Fact]
	public void BonusWordIsStoredListedAndPaysItsCoinAtCompletion() {
		// Level 2 with its guides unseen, so the extra-words guide appears after the bonus word.
		GameMain game = Play(1, true);
		// ate is a bonus word here: spelling it twice stores it once in slot 2 with a count of 1,
		// while the animator receives FirstShow and then ShowUpAgain.
		Game.Swipe("ate");
		Game.Swipe("ate");
		Assert.Equal("ate", Data.GetStringInArray("level_extra_words", 2));
		Assert.Equal(1, Data.GetIntInArray("level_extra_word_count", 2));
		Assert.Equal(new[] { "FirstShow", "ShowUpAgain" }, SceneUtil.FindChild(game.gameObject, "extra_words").GetComponent<Animator>().triggers);
		Player.Run(1f);
		Assert.Equal("GuideExtraWords", Game.Top(game));
		Game.Click("btn_positive");

		Game.Click("extra_words");
		Assert.Equal("ExtraWords", Game.Top(game));
		Assert.Contains("Text1 \"ATE\"", Player.Screen());
		Game.Click("close");
		// The stored bonus word pays its coin only when tea and eat complete the level: 125
		// becomes 126 and the count returns to 0.
		Assert.Equal(125, Data.GetInt("coins"));
		Game.Swipe("tea");
		Game.Swipe("eat");
		Assert.Equal(126, Data.GetInt("coins"));
		Assert.Equal(0, Data.GetIntInArray("level_extra_word_count", 2));
	}

	[Fact]
	public void SpecialWordAsLastWordFliesItsCoinsBeforeCompletion() {
		GameMain game = Play(4);
		Game.Swipe("rate");
		// Without waiting for the last coin the result screen would be up a second after the word.
		Game.Swipe("tear", 1.6f);
		Assert.True(Data.GetBoolInArray("level_special_word_coin_collected", 5));
		Assert.Equal("Crossword", Game.Top(game));
		Player.Run(3f);
		// 129 is the 125 start plus the special word's 4 coins, and only after the flight does
		// Complete show.
		Assert.Equal(129, Data.GetInt("coins"));
		Assert.Equal("Complete", Game.Top(game));
	}

	[Fact]
	public void LevelRestartsWithItsFoundWordsAndHints() {
		GameMain game = Play(0);
		Game.Click("btn_gotit");
		Game.Swipe("cat");
		// The hint costs 100 of the 125 coins and reveals one more cell, so 3 becomes 4.
		Game.Click("hint");
		Assert.Equal(25, Data.GetInt("coins"));
		Assert.Equal(4, Shown(game));

		// Restarting on the same data folder reloads the level in progress with cat and the hinted
		// row-0 cell still in Hint state; act then finishes level 1.
		game = Game.Start(Game.DataFolder);
		Game.Click("play", 2f);
		Assert.Equal("Crossword", Game.Top(game));
		Assert.Equal(4, Shown(game));
		Assert.Equal(LetterState.Hint, Crossword(game).m_Panel.GetComponentsInChildren<LetterCell>().First(c => c.row == 0).letterState);
		Game.Swipe("act");
		Assert.Equal(1, Data.GetInt("level_finish"));
	}

	[Fact]
	public void PlayingTheHeldLevelAgainResumesIt() {
		GameMain game = Play(0);
		Game.Click("btn_gotit");
		Game.Swipe("cat");
		// A destroyed Unity object compares equal to null, so keeping this cell shows that the
		// board survives the trip Home rather than being rebuilt.
		LetterCell cell = Crossword(game).m_Panel.GetComponentInChildren<LetterCell>();
		Game.Click("menu");
		Game.Click("home");
		// Sounds played before the second play click are skipped, so only the resume's sounds are
		// checked.
		int sounds = GameMain.m_SoundAudioSource.played.Count;
		Game.Click("play");
		Assert.Equal("Crossword", Game.Top(game));
		Assert.True(cell != null);
		Assert.True(Crossword(game).m_Keyboard.isGameReady);
		Assert.Equal(3, Shown(game));
		// The restored word is silent.
		Assert.DoesNotContain(ResourceDef.MUSIC_SPELL_WORD_EXIST, GameMain.m_SoundAudioSource.played.Skip(sounds));
	}

	[Fact]
	public void FromLevel9TheScoreGoesToThePiggyBankThenNextPlaysOn() {
		// Level 9: the 4 points of top and stop go to the piggy bank at 2 points a coin, giving 2,
		// and current_score is reset to 0.
		GameMain game = Play(8);
		Game.Swipe("top");
		Game.Swipe("stop", 2f);
		Assert.Equal("PiggyBankDialog", Game.Top(game));
		// Back is ignored while the score is banked, and closes the full bank's screen as its button does.
		Player.PressEscape();
		Player.Run(4f);
		Assert.Equal(2, Data.GetInt("piggy_bank_coin"));
		Assert.Equal("PiggyBankComplete", Game.Top(game));
		Assert.Contains("btn_ok", Player.Screen());
		Player.PressEscape();
		Player.Run(2f);
		Assert.Equal("Complete", Game.Top(game));
		Assert.Equal(0, Data.GetInt("current_score"));
		Game.Click("next");
		// Only a chapter's last level (progress 100) pays a reward.
		Assert.Equal(125, Data.GetInt("coins"));
		Assert.Contains("title \"LEVEL 10\"", Player.Screen());
	}

	[Fact]
	public void LastLevelEndsInTheComingSoonDialog() {
		// Level 40 is the last level. btn_close dismisses the growth gift dialog that opens when a
		// level starts with 39 finished.
		GameMain game = Play(39);
		Game.Click("btn_close");
		Game.Swipe("rate");
		Game.Swipe("tear", 5f);
		Player.Run(5f);
		Game.Click("btn_ok", 2f);
		Game.Click("next");
		// With no level after 40, next opens ComingSoonDialog, and its positive button returns to
		// Home.
		Assert.Equal("ComingSoonDialog", Game.Top(game));
		Game.Click("btn_positive");
		Assert.Equal("Home", Game.Top(game));
	}

	[Fact]
	public void ShuffleReordersTheKeyboard() {
		GameMain game = Play(3);
		Transform keyboard = Crossword(game).m_Keyboard.transform;
		// Reads the keyboard letters from its children's names, in child order.
		Func<string> letters = () => string.Concat(Enumerable.Range(0, keyboard.childCount).Select(i => keyboard.GetChild(i).name));
		string before = letters();
		Game.Click("shuffle");
		// The order must change while the letters, compared sorted, stay the same.
		Assert.NotEqual(before, letters());
		Assert.Equal(before.OrderBy(c => c), letters().OrderBy(c => c));
	}
}
