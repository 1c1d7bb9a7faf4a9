// The host's part of the game: a console Unity player. It creates the scene's one object (GameMain),
// runs frames, takes one command a line from standard input and prints what changed on the screen.
// No game rule lives here.
using System;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Player.Run gets this value at start-up and again after each command that falls through the
	/// switch, so the screen is printed only after the game has had that run.
	/// </summary>
	const float FRAMES_AFTER_INPUT = 1.5f;

	public static int Main(string[] args) {
		Player.OnHostLog += line => Console.WriteLine("[host] " + line);
		new GameObject("GameMain").AddComponent<GameMain>();
		Player.Run(FRAMES_AFTER_INPUT);
		// Passing null as the last screen makes the first screen print.
		string last = PrintIfChanged(null);
		string input;
		while (!Player.QuitRequested && (input = Console.ReadLine()) != null) {
			string[] words = input.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			switch (words[0]) {
			case "click":
				Report(words.Length > 1 && Player.Click(words[1]), input);
				break;
			case "swipe":
				Report(Swipe(words), input);
				break;
			case "type":
				// The text is rejoined from the words after the name with single spaces, so "type
				// box  a   b" sets "a b".
				Report(words.Length > 2 && Player.SetInputText(words[1], string.Join(" ", words, 2, words.Length - 2)), input);
				break;
			case "wait":
				// Invariant culture makes "0.5" parse the same on every machine.
				Player.Run(words.Length > 1 ? float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
				break;
			case "back":
				Player.PressEscape();
				break;
			case "screen":
				Console.WriteLine(Player.Screen());
				last = Player.Screen();
				continue;
			case "quit":
				return 0;
			default:
				Console.WriteLine("commands: click NAME, swipe A B C, type NAME TEXT, wait SECONDS, back, screen, quit");
				continue;
			}
			Player.Run(FRAMES_AFTER_INPUT);
			last = PrintIfChanged(last);
		}
		if (Player.QuitRequested) {
			Console.WriteLine("[quit]");
		}
		return 0;
	}

	/// <summary>
	/// For "swipe A B C" this presses on A, enters B and C, and releases on C; "swipe A" presses
	/// and releases on A. The PointerEnter results are ignored.
	/// </summary>
	static bool Swipe(string[] words) {
		if (words.Length < 2 || !Player.PointerDown(words[1])) {
			return false;
		}
		for (int i = 2; i < words.Length; i++) {
			Player.PointerEnter(words[i]);
		}
		return Player.PointerUp(words[words.Length - 1]);
	}

	static void Report(bool done, string input) {
		if (!done) {
			Console.WriteLine("nothing to " + input);
		}
	}

	static string PrintIfChanged(string last) {
		string screen = Player.Screen();
		if (screen != last) {
			Console.WriteLine(screen);
		}
		return screen;
	}
}
