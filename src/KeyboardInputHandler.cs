/// <summary>
/// Callback type that is handed one string of text and returns nothing.
/// </summary>
public delegate void KeyboardInputHandler(string text);
