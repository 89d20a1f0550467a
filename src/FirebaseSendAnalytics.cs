using Firebase.Analytics;

/// <summary>
/// Sends the game's analytics events to Firebase: the first value names the event, the rest go as
/// its parameters.
/// </summary>
public static class FirebaseSendAnalytics
{
    public enum StandartProgress
    {
        TUTOR
    }

    public static void SendProgressEvent(StandartProgress progress, int step)
    {
        FirebaseAnalytics.LogEvent(progress.ToString(), new Parameter("step", step));
    }

    public static void SendContentEvent(string content, int index)
    {
        FirebaseAnalytics.LogEvent(content, new Parameter("index", index));
    }

    public static void SendButtonEvent(string screen, string button)
    {
        FirebaseAnalytics.LogEvent(screen, new Parameter("button", button));
    }
}
