using System.Globalization;
using UnityEngine;

public class ColorUtil {
	/// <summary>
	/// Parses "#rrggbb" into an opaque colour.
	/// </summary>
	public static Color HexToColor(string hex) {
		int value = int.Parse(hex.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		return new Color(((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f, 1f);
	}
}
