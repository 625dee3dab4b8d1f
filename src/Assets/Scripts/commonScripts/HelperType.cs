/// <summary>
/// The kinds of finger hint: tapping, dragging and wiping.
/// </summary>
public enum HelperType {
	Tap,
	DragNDrop,
	Wipe
}
