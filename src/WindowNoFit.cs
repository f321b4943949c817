/// <summary>
/// A Window with no members of its own; it acts as its base Window does.
/// </summary>
public class WindowNoFit : Window {
}
