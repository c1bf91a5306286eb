// Stand-in for the AppsFlyer plug-in: there is no attribution server here. It keeps what it was
// given.
public static class AppsFlyer {
	public static string devKey;
	public static string appId;
	public static string callbackObject;

	public static void setAppsFlyerKey (string key) { devKey = key; }
	public static void setAppID (string id) { appId = id; }
	public static void loadConversionData (string callbackObjectName) { callbackObject = callbackObjectName; }
}
