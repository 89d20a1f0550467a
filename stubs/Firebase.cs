// Stand-in for Firebase Analytics (Firebase.Analytics): each event is printed with its parameters,
// not sent.
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;

        public Parameter(string parameterName, string parameterValue) => text = parameterName + "=" + parameterValue;
        public Parameter(string parameterName, long parameterValue) => text = parameterName + "=" + parameterValue;

        public override string ToString() => text;
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters) =>
            Debug.Log($"Firebase: {name} {string.Join<Parameter>(", ", parameters)}");
    }
}
