using UnityEngine;

/// <summary>
/// One int carried by a GameObject: a day index, a shop sheet row or a theme id.
/// </summary>
public class TagData : MonoBehaviour {
	public int data;
}
