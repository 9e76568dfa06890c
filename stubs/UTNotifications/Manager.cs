// Stand-in for UTNotifications' Manager (UTNotifications plugin, not available here): keeps the
// scheduled notifications in Scheduled (with their times in ScheduledAt) and the cancelled ids in
// Cancelled, prints one line per call; Click(id) delivers a click on a scheduled notification as
// the device would. Like the plugin's, it is a script on an object kept across scenes
// ("UTNotificationsManager"), so the host's `send UTNotificationsManager Click ID` taps a notification.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public delegate void OnNotificationClickHandler(ReceivedNotification notification);

    public class Manager : MonoBehaviour
    {
        private static Manager instance;

        public static readonly Dictionary<int, ReceivedNotification> Scheduled = new Dictionary<int, ReceivedNotification>();
        public static readonly Dictionary<int, DateTime> ScheduledAt = new Dictionary<int, DateTime>();
        public static readonly List<int> Cancelled = new List<int>();

        public event OnNotificationClickHandler OnNotificationClicked;

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("UTNotificationsManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Manager>();
                }
                return instance;
            }
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Console.WriteLine("[PUSH] initialize");
            return true;
        }

        public bool NotificationsEnabled()
        {
            return true;
        }

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled[id] = new ReceivedNotification(title, text, id, userData, notificationProfile);
            ScheduledAt[id] = triggerDateTime;
            Console.WriteLine("[PUSH] schedule " + id + " " + title + " at " + triggerDateTime.ToString("s") + ": " + text);
        }

        public void CancelNotification(int id)
        {
            Scheduled.Remove(id);
            ScheduledAt.Remove(id);
            Cancelled.Add(id);
            Console.WriteLine("[PUSH] cancel " + id);
        }

        public void Click(int id)
        {
            Console.WriteLine("[PUSH] clicked " + id);
            if (OnNotificationClicked != null)
            {
                OnNotificationClicked(Scheduled[id]);
            }
        }
    }
}
