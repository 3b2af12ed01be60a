// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4, EventHitBuilder): each hit is one console line.
using UnityEngine;

public class EventHitBuilder
{
	string category, action, label;

	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }

	public override string ToString() { return category + "/" + action + " label=" + label; }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	// The plugin keeps its object (and the game's analytics scripts on it) across scene loads.
	void Awake() { DontDestroyOnLoad(gameObject); }
	public void LogScreen(string title) { Debug.Log("[GA] screen " + title); }
	public void LogEvent(EventHitBuilder builder) { Debug.Log("[GA] event " + builder); }
}
