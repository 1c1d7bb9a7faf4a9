/*
 * Maps the 26 lowercase letters to indices 0 to 25 and checks characters and words against that
 * set. It also picks a letter-frequency table for a fixed language. The static constructor fills
 * the lookup before any member runs.
 */
using UnityEngine;

/**
 * Languages supported by system
 */

public class Alphabet
{ 
	public static readonly int SIZE;
	public static readonly Language sLanguage;
	public static readonly float[] sLetterFrequency;
	public enum Language{English, Spanish};
	public const string CHARS = "abcdefghijklmnopqrstuvwxyz";

	static Alphabet()
	{
		SIZE = CHARS.Length;

		sLanguage = Language.English;
		
		// Each table is nondecreasing and ends at 1.0.
		switch (sLanguage) {
		case Language.English: 
			sLetterFrequency = sLetterFrequencyEnglish; 
			break;
		case Language.Spanish: 
			sLetterFrequency = sLetterFrequencySpanish; 
			break;
		}
		
		if (sCharIndex == null) {
			sCharIndex = new int[256];
			// Marks all 256 slots invalid first, so any character outside CHARS reads -1.
			for (int i = 0; i < sCharIndex.Length; i++) {sCharIndex[i] = -1;}
			// Stores each letter's position; for example, 'c' (code 99) gets index 2.
			for (int i = 0; i < CHARS.Length; i++) {sCharIndex[CHARS[i]] = i;}
		}
	}

	private static int[] sCharIndex;

	/**
	 * English
	 */
	
	private const string CHARS_ENGLISH = "abcdefghijklmnopqrstuvwxyz";
	
	public static readonly float[] sLetterFrequencyEnglish = 
	{
		0.07545029f,0.09714758f,0.1357942f,0.181531f,0.3002215f,
		0.3168077f,0.3506427f,0.377079f,0.4476269f,0.4502324f,
		0.4649484f,0.5181295f,0.5457368f,0.6080144f,0.6682765f,
		0.6993064f,0.7008861f,0.7740123f,0.8573789f,0.9176865f,
		0.9517031f,0.9621705f,0.9755065f,0.9782845f,0.9970223f,
		1.0f
	}; 
	
	/**
	 * Spanish
	 */
	
	private const string CHARS_SPANISH = "aábcdeéfghiíjklmnñoópqrstuúüvwxyz";
	public static readonly float[] sLetterFrequencySpanish = 
	{
		0.1379303f,0.1444903f,0.1627599f,0.2075472f,0.2489797f,
		0.3581914f,0.3650719f,0.3727003f,0.389816f,0.3992607f,
		0.4575525f,0.4659715f,0.4740486f,0.4743691f,0.5181949f,
		0.5513366f,0.6075343f,0.6098421f,0.6945875f,0.702515f,
		0.7299515f,0.7343106f,0.8177739f,0.8914293f,0.9414304f,
		0.9738669f,0.9752772f,0.9752772f,0.9911964f,0.9913673f,
		0.9930768f,0.9959187f,1.0f
	};
	
	public static bool IsValidChar(char ch) {
		// Characters at or above 256 are rejected rather than indexing past the table.
		if (ch >= sCharIndex.Length) {return false;}
		return sCharIndex[ch] >= 0;
	}
	
	public static int GetCharIndex(char ch) {
		// There is no range check here: the result is -1 for a non-letter below 256, and the call
		// throws for a character at or above 256.
		return sCharIndex[ch];
	}

	public static bool IsValidWord(string word)
	{
		foreach (char ch in word)
		{
			if (ch >= sCharIndex.Length) {return false;}
			if (sCharIndex[ch] < 0) {return false;}
		}
		// An empty word passes, since no character fails.
		return true;
	}
	
	
}
