using UnityEngine;

/// <summary>
/// Holds a sprite table set in the inspector, e.g. one letter sprite per Alphabet.CHARS index.
/// </summary>
public class SpriteGroup : MonoBehaviour {
	public Sprite[] m_Sprites;
}
