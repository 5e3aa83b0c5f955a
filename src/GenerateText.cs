/// <summary>
/// Makes a text when it is about to be shown.
/// </summary>
public delegate string GenerateText();
