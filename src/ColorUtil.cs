using System.Globalization;
using UnityEngine;

public class ColorUtil {
	/// <summary>
	/// Parses "#rrggbb" or "#rrggbbaa" (the '#' is optional); anything unreadable gives white.
	/// </summary>
	public static Color HexToColor(string hex) {
		if (hex == null) {
			return Color.white;
		}
		hex = hex.Trim().TrimStart('#');
		if (hex.Length != 6 && hex.Length != 8) {
			return Color.white;
		}
		uint value;
		if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) {
			return Color.white;
		}
		if (hex.Length == 6) {
			value = (value << 8) | 0xff;
		}
		return new Color(((value >> 24) & 0xff) / 255f, ((value >> 16) & 0xff) / 255f,
			((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f);
	}
}
