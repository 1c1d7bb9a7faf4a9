using System;

/// <summary>
/// Time stamps are milliseconds since the Unix epoch.
/// </summary>
public class TimeUtil {
	public const long MILLISECONDS_IN_DAY = 24L * 60 * 60 * 1000;

	public static long GetCurrentTimeStamp() {
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// The local date and time of a millisecond time stamp.
	/// </summary>
	public static DateTime ConvertToDateTime(long timeStamp) {
		return DateTimeOffset.FromUnixTimeMilliseconds(timeStamp).LocalDateTime;
	}
}
