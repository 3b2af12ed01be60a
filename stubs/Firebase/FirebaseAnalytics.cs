// Stand-in for Firebase Analytics (Firebase.Analytics): each event is one console line.
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string text;
		public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
		public Parameter(string parameterName, long parameterValue) { text = parameterName + "=" + parameterValue; }
	}

	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			string line = "[Firebase] " + name;
			foreach (Parameter p in parameters) line += " " + p.text;
			Debug.Log(line);
		}
	}
}
