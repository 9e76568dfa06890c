// Stand-in for Facebook.Unity's FB (Facebook SDK, not available here): Init calls back at once;
// a login answers through its callback with an access token it makes, or answers cancelled when
// the environment variable FB_STANDIN_ANSWER is "cancelled".
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Console.WriteLine("[FB] init");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LoginResult result;
            if (Environment.GetEnvironmentVariable("FB_STANDIN_ANSWER") == "cancelled")
            {
                result = new LoginResult(null);
                Console.WriteLine("[FB] login cancelled");
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), "fb" + Guid.NewGuid().ToString("N").Substring(0, 12));
                result = new LoginResult(AccessToken.CurrentAccessToken);
                Console.WriteLine("[FB] login user " + AccessToken.CurrentAccessToken.UserId);
            }
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
