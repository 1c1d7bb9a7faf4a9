/// <summary>
/// The side of the target that Dialog.AddMask dims.
/// </summary>
public enum MaskType {
	Top,
	Left,
	Right,
	Bottom,
}
