/*
 * Schedules and cancels local notifications through the UTNotifications `Manager`, keeping pending
 * ones in a static dictionary keyed by id. The dictionary is saved as JSON in PlayerPrefs under
 * "sentLocalPushes". `Schedule` drops entries whose fire date has passed, then schedules only when
 * the id is not already pending, and emits a +1 push event. `Cancel` emits −1 for a tracked id and
 * removes it. `Initialize` restores the saved list, hooks click handling and starts the manager.
 * Subclasses set the fields and override `Build` to fill in the title and message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UTNotifications;

public class LocalPush
{
	public int id;
	public DateTime fireDate;
	public string title;
	public string message;
	public string type;
	public string profile;
	public Dictionary<string,string> userData;

	/// <summary>
	/// Keyed by id, so at most one notification per id is pending. A second `Schedule` for an id
	/// that is still pending does not reschedule it; the list is only saved again.
	/// </summary>
	public static Dictionary<int, LocalPush> sentLocalPushes = new Dictionary<int,LocalPush>();

	/// <summary>
	/// Hook for subclasses to fill `title` and `message`; the base version leaves both unset.
	/// </summary>
	public virtual void Build( string[] messageArgs ) {

	}

	public void Schedule() {
		Schedule( fireDate );
	}

	/// <summary>
	/// The delay is relative to the local clock, e.g. 3600 fires one hour from now.
	/// </summary>
	public void Schedule( int delaySeconds ) {
		Schedule( DateTime.Now.AddSeconds(delaySeconds) );
	}

	public void Schedule( DateTime fireDate ) {
		this.fireDate = fireDate;
		try {
			// Pruning before the lookup lets an id whose fire date has passed be scheduled again.
			sentLocalPushes = ValidLocalPushes( sentLocalPushes );
			if ( !sentLocalPushes.ContainsKey( id ) ) {
				if ( GlobalConfig.debug ) Debug.Log("[LOCALPUSH] Schedule => " + Utils.ToJson( this ) );
				Manager.Instance.ScheduleNotification( fireDate, title, message, id, userData, profile );
				// Counts +1 here and −1 in `Cancel`, so the tracked events reflect net pending
				// pushes.
				Coola.TrackEvent( new PushSentEvent( this.type, this.message, 1 ) );
				sentLocalPushes.Add( id, this );
				StoreSentLocalPushes();
			}
			StoreSentLocalPushes();
		} catch ( Exception e ) {
			Debug.LogError( e );
		}
	}

  	public void Cancel() {
		if ( GlobalConfig.debug ) Debug.Log("[LOCALPUSH] Cancel => " + Utils.ToJson( this ) );
		try
		{
			if ( sentLocalPushes.ContainsKey( id ) ) {
				Coola.TrackEvent( new PushSentEvent( this.type, this.message, -1 ) );
				sentLocalPushes.Remove( id );
			}
			// Runs even when the id is not tracked, so a notification dropped from the dictionary
			// is still cancelled with the manager.
			Manager.Instance.CancelNotification( id );
			StoreSentLocalPushes();
		}
		catch ( Exception e )
		{
			Debug.LogError(e);
		}
	}

	public static void RestoreSentLocalPushes() {
		string json = PlayerPrefs.GetString("sentLocalPushes");
		// A missing key gives an empty string, which keeps the current dictionary.
		if ( json != null && json != String.Empty ) {
			sentLocalPushes = Utils.FromJson<Dictionary<int, LocalPush>>( json );
			// clear out the old ones
			sentLocalPushes = ValidLocalPushes( sentLocalPushes );
		}
	}

	public static void StoreSentLocalPushes() {
		string json = Utils.ToJson( sentLocalPushes );
		PlayerPrefs.SetString("sentLocalPushes", json);
		PlayerPrefs.Save ();
	}

	public static void Initialize() {
		RestoreSentLocalPushes();

	  	Manager localPushManager = Manager.Instance;

		// Reads `userData["notificationType"]`; if the key is missing, the lookup throws and the
		// catch below logs it.
		localPushManager.OnNotificationClicked += (UTNotifications.ReceivedNotification notification) =>
		{
			try {
				if ( GlobalConfig.debug ) Debug.Log("[LOCAL PUSH] " + notification.userData["notificationType"] + " clicked" );
				ReportClicked( notification.userData["notificationType"], notification.text );

				if ( notification.userData["notificationType"] == "trainingComplete" ) {
					// If the map is not ready yet, the team popup is deferred until `onReady`
					// fires.
					if ( MapController.isReady ) Nav.ShowPopup( Popups.TEAM );
					else MapController.onReady += () => {
						Nav.ShowPopup( Popups.TEAM );
					};
				}
			} catch ( Exception e ) {
				Debug.LogError(e);
			}
		};

		// Init local push manager
		localPushManager.Initialize( false, 0, false );
		// Remember whether notifications are enabled
		UserModel.i.notificationsEnabled = localPushManager.NotificationsEnabled();
	}

	public static void ReportClicked( string nType, string text ) {
		Coola.TrackEvent( new PushOpenedEvent( nType, text ) );
	}

	/// <summary>
	/// Builds a new dictionary holding only entries whose fire date is strictly after now; a null
	/// input gives an empty result.
	/// </summary>
	public static Dictionary<int, LocalPush> ValidLocalPushes( Dictionary<int, LocalPush> current ) {
		Dictionary<int, LocalPush> temp = new Dictionary<int, LocalPush>();
		if ( current != null ) {
			foreach ( int pid in current.Keys ) {
				if ( current[pid].fireDate > DateTime.Now ) temp.Add( pid, current[pid] );
			}
		}
		return temp;
	}

}
