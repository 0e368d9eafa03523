// Stand-in for Facebook sign-in (not the Facebook service): the accounts it knows and who is signed in.
// Nobody is signed in by default; FB_USER_ID and FB_ACCESS_TOKEN (and FB_USER_NAME) sign one account
// in at start, or a test signs one in with its own call.
using System;
using System.Collections.Generic;

namespace Facebook
{
    public class FacebookAccount
    {
        public string Id;
        public string AccessToken;
        public string Name;
        /// <summary>The address of the profile picture.</summary>
        public string Picture;
    }

    public static class FacebookSignIn
    {
        static readonly List<FacebookAccount> accounts = new List<FacebookAccount>();

        public static FacebookAccount Current { get; private set; }

        static FacebookSignIn()
        {
            Reset();
        }

        /// <summary>Forgets every account, then signs in the one the settings name, if any.</summary>
        public static void Reset()
        {
            accounts.Clear();
            Current = null;
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            string token = Environment.GetEnvironmentVariable("FB_ACCESS_TOKEN");
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(token))
            {
                SignIn(Add(id, token, Environment.GetEnvironmentVariable("FB_USER_NAME") ?? id));
            }
        }

        public static FacebookAccount Add(string id, string accessToken, string name)
        {
            FacebookAccount account = new FacebookAccount { Id = id, AccessToken = accessToken, Name = name, Picture = "file:" + id + ".png" };
            accounts.Add(account);
            return account;
        }

        public static void SignIn(FacebookAccount account)
        {
            Current = account;
        }

        /// <summary>The account an access token belongs to, or null.</summary>
        public static FacebookAccount FindByToken(string accessToken)
        {
            return accounts.Find(a => a.AccessToken == accessToken);
        }
    }
}
