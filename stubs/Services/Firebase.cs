// Stand-in for the Firebase Analytics service (Firebase.Analytics): each event is written with its
// parameters through Debug.Log; nothing is sent anywhere.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string text;
		public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
		public Parameter(string parameterName, double parameterValue) { text = parameterName + "=" + parameterValue; }
	}

	public static class FirebaseAnalytics
	{
		public static void SetCurrentScreen(string screenName, string screenClass) { Debug.Log("analytics screen " + screenName + " (" + screenClass + ")"); }
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Debug.Log("analytics event " + name + (parameters.Length > 0 ? " " + string.Join(", ", parameters.Select(p => p.text)) : ""));
		}
	}
}
