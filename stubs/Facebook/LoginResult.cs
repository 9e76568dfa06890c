// Stand-in for the Facebook SDK's login result (Facebook SDK, not available here): cancelled
// without a token; otherwise ResultDictionary holds access_token and user_id.
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal class LoginResult : ILoginResult
    {
        public LoginResult(AccessToken token)
        {
            AccessToken = token;
            Cancelled = token == null;
            ResultDictionary = new Dictionary<string, object>();
            if (token != null)
            {
                ResultDictionary["access_token"] = token.TokenString;
                ResultDictionary["user_id"] = token.UserId;
            }
            else
            {
                ResultDictionary["cancelled"] = true;
            }
        }

        public AccessToken AccessToken { get; private set; }

        public string Error
        {
            get { return null; }
        }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public bool Cancelled { get; private set; }
    }
}
