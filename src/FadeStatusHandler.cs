/// <summary>
/// Told the fade status (GuiFader.STATUS_FADE0, STATUS_FADE1, STATUS_FADE_DONE).
/// </summary>
public delegate void FadeStatusHandler(int status);
