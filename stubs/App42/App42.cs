// Replacement for the App42 cloud SDK (not the real SDK or its servers): the services the game calls,
// working on scores and account links kept in a file, as the cloud keeps them between sessions:
// APP42_FILE, else App42Cloud.json in the working folder. Every call answers its callback at once,
// computed from what was saved and linked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.social;
using com.shephertz.app42.paas.sdk.csharp.user;
using Facebook;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception e);
    }

    public class ServiceAPI
    {
        /// <summary>
        /// The keys are ignored in this stub, so no request is ever authenticated, unlike the real
        /// ServiceAPI, which uses them to authenticate each request it sends.
        /// </summary>
        public ServiceAPI(string apiKey, string secretKey)
        {
        }

        public UserService BuildUserService()
        {
            return new UserService();
        }

        public SocialService BuildSocialService()
        {
            return new SocialService();
        }

        public ScoreBoardService BuildScoreBoardService()
        {
            return new ScoreBoardService();
        }
    }

    /// <summary>The cloud's file: saved scores, in order, and user names linked to Facebook accounts (id, name, picture).</summary>
    public static class App42Cloud
    {
        public static string FilePath = Environment.GetEnvironmentVariable("APP42_FILE") ?? "App42Cloud.json";

        internal class SavedScore
        {
            public string game;
            public string user;
            public double value;
        }

        internal class Data
        {
            public List<SavedScore> scores = new List<SavedScore>();
            public Dictionary<string, FacebookAccount> links = new Dictionary<string, FacebookAccount>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        internal static Data Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath), options) : new Data();
        }

        internal static void Save(Data data)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, options));
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
    public class UserService
    {
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.social
{
    public class SocialService
    {
        /// <summary>Links the user name to the Facebook account that the access token belongs to.</summary>
        public void LinkUserFacebookAccount(string userName, string accessToken, string appId, string appSecret, App42CallBack callBack)
        {
            // The appId and appSecret arguments are ignored in this stub. The link needs only the
            // token to match an account that FacebookSignIn knows, whereas the real call sends
            // both along with the request.
            FacebookAccount account = FacebookSignIn.FindByToken(accessToken);
            if (account == null)
            {
                callBack.OnException(new Exception("Invalid Facebook access token"));
                return;
            }
            App42Cloud.Data data = App42Cloud.Load();
            data.links[userName] = new FacebookAccount { Id = account.Id, Name = account.Name, Picture = account.Picture };
            App42Cloud.Save(data);
            callBack.OnSuccess(new FacebookProfile(account));
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
    public class FacebookProfile
    {
        readonly FacebookAccount account;

        internal FacebookProfile(FacebookAccount account)
        {
            this.account = account;
        }

        public string GetId()
        {
            return account.Id;
        }

        public string GetName()
        {
            return account.Name;
        }

        public string GetPicture()
        {
            return account.Picture;
        }
    }

    public class Score
    {
        readonly double value;
        readonly FacebookProfile profile;

        internal Score(double value, FacebookProfile profile)
        {
            this.value = value;
            this.profile = profile;
        }

        public double GetValue()
        {
            return value;
        }

        public FacebookProfile GetFacebookProfile()
        {
            return profile;
        }
    }

    public class Game
    {
        readonly IList<Score> scoreList;

        internal Game(IList<Score> scoreList)
        {
            this.scoreList = scoreList;
        }

        public IList<Score> GetScoreList()
        {
            return scoreList;
        }
    }

    public class ScoreBoardService
    {
        static FacebookProfile ProfileOf(App42Cloud.Data data, string userName)
        {
            return data.links.TryGetValue(userName, out FacebookAccount account) ? new FacebookProfile(account) : null;
        }

        public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack)
        {
            App42Cloud.Data data = App42Cloud.Load();
            data.scores.Add(new App42Cloud.SavedScore { game = gameName, user = userName, value = gameScore });
            App42Cloud.Save(data);
            callBack.OnSuccess(new Game(new List<Score> { new Score(gameScore, ProfileOf(data, userName)) }));
        }

        /// <summary>Every score the user saved in the game, oldest first; none is an exception.</summary>
        public void GetScoresByUser(string gameName, string userName, App42CallBack callBack)
        {
            App42Cloud.Data data = App42Cloud.Load();
            List<Score> found = data.scores.Where(s => s.game == gameName && s.user == userName).Select(s => new Score(s.value, ProfileOf(data, userName))).ToList();
            if (found.Count == 0)
            {
                callBack.OnException(new Exception("No scores found for user " + userName + " in game " + gameName));
                return;
            }
            callBack.OnSuccess(new Game(found));
        }

        /// <summary>The best score of each user linked to Facebook, highest first, at most max of them.</summary>
        public void GetTopNRankersFromFacebook(string gameName, string accessToken, int max, App42CallBack callBack)
        {
            if (FacebookSignIn.FindByToken(accessToken) == null)
            {
                callBack.OnException(new Exception("Invalid Facebook access token"));
                return;
            }
            App42Cloud.Data data = App42Cloud.Load();
            List<Score> top = data.scores.Where(s => s.game == gameName && data.links.ContainsKey(s.user))
                .GroupBy(s => s.user)
                .Select(g => new Score(g.Max(s => s.value), ProfileOf(data, g.Key)))
                .OrderByDescending(s => s.GetValue())
                .Take(max)
                .ToList();
            callBack.OnSuccess(new Game(top));
        }
    }
}

// The game's scripts name these namespaces in their using directives and use nothing from them.
namespace com.shephertz.app42.paas.sdk.csharp.userprofile
{
    internal static class Unused
    {
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    internal static class Unused
    {
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.upload
{
    internal static class Unused
    {
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.log
{
    internal static class Unused
    {
    }
}
