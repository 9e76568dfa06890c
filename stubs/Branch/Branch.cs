// Stand-in for Branch's SDK entry point (Branch deep links, not available here): initSession
// calls back at once with a copy of SessionParameters (empty unless a test put some there, or the
// host was started from a link: BRANCH_STANDIN_LINK="+referrer=friend&~channel=sms").
using System;
using System.Collections.Generic;

public delegate void BranchCallbackWithParams(Dictionary<string, object> parameters, string error);

public class Branch
{
    public static Dictionary<string, object> SessionParameters = new Dictionary<string, object>();

    public static int SessionsStarted { get; private set; }

    public static void initSession(BranchCallbackWithParams callback)
    {
        SessionsStarted++;
        foreach (string pair in (Environment.GetEnvironmentVariable("BRANCH_STANDIN_LINK") ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            SessionParameters[kv[0]] = kv.Length > 1 ? kv[1] : "";
        }
        Console.WriteLine("[BRANCH] initSession " + SessionParameters.Count + " params");
        callback(new Dictionary<string, object>(SessionParameters), null);
    }
}
