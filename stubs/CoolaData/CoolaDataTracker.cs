// Stand-in for CoolaData's tracker (CoolaData SDK, not available here): keeps each tracked event
// (its properties plus event_name and user_id) in Tracked and prints "[COOLA] track {json}".
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace com.cooladata.tracking.sdk.unity
{
    public class CoolaDataTracker
    {
        private static readonly CoolaDataTracker instance = new CoolaDataTracker();
        private static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static readonly List<Dictionary<string, string>> Tracked = new List<Dictionary<string, string>>();

        public static string AppKey { get; private set; }

        public static CoolaDataTracker getInstance()
        {
            return instance;
        }

        public void setup(string apiToken, string serviceEndPoint = null, string userId = null)
        {
            AppKey = apiToken;
            Console.WriteLine("[COOLA] setup " + apiToken);
        }

        public void trackEvent(string eventName, string userId, Dictionary<string, string> eventProperties)
        {
            var ev = new Dictionary<string, string>(eventProperties ?? new Dictionary<string, string>());
            ev["event_name"] = eventName;
            ev["user_id"] = userId;
            Tracked.Add(ev);
            Console.WriteLine("[COOLA] track " + JsonSerializer.Serialize(ev, json));
        }
    }
}
