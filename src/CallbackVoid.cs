/// <summary>
/// Callback signature taking no arguments and returning nothing.
/// </summary>
public delegate void CallbackVoid();
