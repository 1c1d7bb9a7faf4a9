using System;

/// <summary>
/// Calendar helpers of the daily challenge.
/// </summary>
public class ChallengeCalendar {
	private static readonly DateTime EPOCH_DAY = new DateTime(1970, 1, 1);

	/// <summary>
	/// Days since 1970-01-01, so consecutive days differ by exactly 1 and the difference of two
	/// hashes is a day count (BillingManager grants free hints per day that way).
	/// </summary>
	public static int DayHash(int year, int month, int day) {
		return (int)(new DateTime(year, month, day) - EPOCH_DAY).TotalDays;
	}
}
