/// <summary>
/// Callback with no arguments or result; SimpleGUI registers its processController through one.
/// </summary>
public delegate void ProcessControllerHandler();
