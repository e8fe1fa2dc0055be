// Stand-in for the SSTools toast-message asset (not the real asset): only what the game's scripts and the host example use.

public static class SSTools
{
    public enum Position { bottom }
    public enum Time { threeSecond }

    private static string message;
    private static float shownUntil;

    /// <summary>Logs "Message: " + msg and shows it (replacing any earlier one) for its time, on the engine's clock.</summary>
    public static void ShowMessage(string msg, Position position, Time time)
    {
        UnityEngine.Debug.Log("Message: " + msg);
        message = msg;
        shownUntil = UnityEngine.Time.time + 3f;
    }

    /// <summary>The message being shown, or null when none is or its time is over.</summary>
    public static string CurrentMessage
    {
        get { return UnityEngine.Time.time < shownUntil ? message : null; }
    }
}
