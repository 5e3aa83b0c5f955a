/// <summary>
/// Callback with no arguments or result; SimpleGUI registers its processMouseAndKey through one.
/// </summary>
public delegate void ProcessMouseAndKeyHandler();
