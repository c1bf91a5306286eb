using UnityEngine;

public class OneSignalScript : MonoBehaviour {

	public OneSignalScript(){
		
	}

	// Use this for initialization
	void Start () {

		// Initialises OneSignal at Start with a handler for opened notifications; the handler does
		// nothing further.
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
			.HandleNotificationOpened(HandleNotificationOpened)
				.EndInit();
		
	}

	// Gets called when the user opens the notification
	// and lets you add a listener for it AFTER OneSignal initializes
	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
		
	}
}
