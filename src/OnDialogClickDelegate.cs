using UnityEngine;

/// <summary>
/// A click on a button of the dialog, handed to Dialog.listener.
/// </summary>
public delegate void OnDialogClickDelegate(Dialog dialog, GameObject go);
