// Stand-in for the OneSignal push plug-in: there is no push server here. It keeps what it was
// given, the subscription state readable by the host.
public class OSNotificationOpenedResult { }

public static class OneSignal {
	public delegate void NotificationOpened (OSNotificationOpenedResult result);

	public static bool subscribed;
	public static string appId;
	public static bool initialized;
	public static NotificationOpened notificationOpened;

	public class UnityBuilder {
		public UnityBuilder HandleNotificationOpened (NotificationOpened handler) {
			notificationOpened = handler;
			return this;
		}

		public void EndInit () {
			initialized = true;
		}
	}

	public static UnityBuilder StartInit (string id, string googleProjectNumber) {
		appId = id;
		return new UnityBuilder ();
	}

	public static void SetSubscription (bool enable) {
		subscribed = enable;
	}
}
