using UnityEngine;

/// <summary>
/// A click on the button go, as SceneUtil.AttachNguiButton reports it.
/// </summary>
public delegate void OnClickDelegate(GameObject go);
