// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in service that answers "not logged in / cancelled" unless SignInStandIn was given a user; callbacks come on the loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET exists here; the Facebook SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IShareResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { IEnumerable<string> To { get; } }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
        internal AccessToken(string tokenString, string userId) { TokenString = tokenString; UserId = userId; }
    }

    /// <summary>The one who runs the program (the player's `fbuser ID TOKEN`, a test) gives the sign-in service its user here.</summary>
    public static class SignInStandIn
    {
        internal static string s_userId;
        internal static string s_token;
        internal static string[] s_friends = new string[0];

        /// <summary>The next login answers with this user id and token (a different user logged in before is logged out); an app
        /// request the user makes without naming its recipients goes to the friends given.</summary>
        public static void Give(string userId, string token, params string[] friends)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(token)) throw new ArgumentException("a user id and a token are needed");
            if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId != userId) AccessToken.CurrentAccessToken = null;
            s_userId = userId;
            s_token = token;
            s_friends = friends ?? new string[0];
        }
        /// <summary>Takes the user away and sets the SDK back as at the start (not initialized, not logged in).</summary>
        public static void Clear()
        {
            s_userId = s_token = null;
            s_friends = new string[0];
            AccessToken.CurrentAccessToken = null;
            FB.IsInitialized = false;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>Loads the SDK: IsInitialized turns true and the callback comes on the loop, user or not.</summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            // onHideUnity is never called in this stub, while the Facebook SDK calls it when it
            // hides or shows the Unity view.
            Loop.Schedule(0f, () => { IsInitialized = true; Deliver(() => onInitComplete?.Invoke()); });
        }

        /// <summary>
        /// Only writes a line to the console; the Facebook SDK logs an app activation event to
        /// Facebook.
        /// </summary>
        public static void ActivateApp() { Need(); Console.WriteLine("[facebook] app activated"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Need();
            List<string> asked = permissions == null ? new List<string>() : permissions.ToList();
            Loop.Schedule(0f, () =>
            {
                Result r;
                if (SignInStandIn.s_userId == null) r = Result.Cancel();
                else
                {
                    AccessToken.CurrentAccessToken = new AccessToken(SignInStandIn.s_token, SignInStandIn.s_userId);
                    r = new Result(null, new Dictionary<string, object>
                    {
                        { "user_id", SignInStandIn.s_userId }, { "access_token", SignInStandIn.s_token },
                        { "granted_permissions", string.Join(",", asked) }
                    });
                    r.AccessToken = AccessToken.CurrentAccessToken;
                }
                Deliver(() => callback?.Invoke(r));
            });
        }

        /// <summary>Graph calls: the user's own node ("me", "/me?fields=...") answers from what the stand-in has; other paths answer an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Need();
            // The method argument is ignored, so every call is answered as a read; the Facebook
            // SDK sends it as the request's HTTP method.
            Loop.Schedule(0f, () => { Result r = Graph(query ?? ""); Deliver(() => callback?.Invoke(r)); });
        }

        /// <summary>A post to the logged-in user's feed: it answers the new post's id ("USER_N"); without a user it is cancelled.</summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            // toId, the link, the texts, the picture and mediaSource are ignored and no dialog
            // appears; the Facebook SDK shows the user a share dialog built from them.
            Need();
            Loop.Schedule(0f, () =>
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                Result r = token == null ? Result.Cancel() : new Result(null, new Dictionary<string, object> { { "postId", token.UserId + "_" + ++s_posts } });
                Deliver(() => callback?.Invoke(r));
            });
        }
        static int s_posts;

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            // No dialog appears, and message, title, data, filters, excludeIds and maxRecipients
            // are ignored; the Facebook SDK shows the user a request dialog built from them.
            Need();
            Loop.Schedule(0f, () =>
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                List<string> ids = to != null ? to.ToList() : SignInStandIn.s_friends.ToList();
                Result r = token == null || ids.Count == 0 ? Result.Cancel() : new Result(null, new Dictionary<string, object> { { "request", token.UserId + "_r" + ++s_posts }, { "to", string.Join(",", ids) } });
                Deliver(() => callback?.Invoke(r));
            });
        }

        static void Need() { if (!IsInitialized) throw new NullReferenceException("Facebook object is not yet loaded. Did you call FB.Init()?"); }

        static void Deliver(Action call) { try { call(); } catch (Exception e) { Debug.LogException(e); } }

        static Result Graph(string query)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null) return Result.Fail("An active access token must be used to query information about the current user.");
            int q = query.IndexOf('?');
            string path = (q < 0 ? query : query.Substring(0, q)).Trim('/');
            if (path != "me" && path != token.UserId) return Result.Fail("'" + path + "' is not available in the stand-in");
            string fields = "id,name";
            if (q >= 0)
                foreach (string pair in query.Substring(q + 1).Split('&'))
                    if (pair.StartsWith("fields=")) fields = Uri.UnescapeDataString(pair.Substring(7));
            var answer = new Dictionary<string, object>();
            foreach (string field in SplitFields(fields))
            {
                string key = new string(field.TakeWhile(ch => ch != '.' && ch != '{' && ch != '(').ToArray()).Trim();
                if (key == "id") answer["id"] = token.UserId;
                else if (key == "name") answer["name"] = "User " + token.UserId;
                else if (key == "picture")   // the stand-in has no picture: Graph's answer for a user without one
                    answer["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "is_silhouette", true }, { "url", "" } } } };
                else return Result.Fail("field '" + key + "' is not available in the stand-in");
            }
            return new Result(null, answer);
        }

        static IEnumerable<string> SplitFields(string fields)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                char c = i < fields.Length ? fields[i] : ',';
                if (c == '{' || c == '(') depth++;
                else if (c == '}' || c == ')') depth--;
                else if (c == ',' && depth == 0) { if (i > start) yield return fields.Substring(start, i - start); start = i + 1; }
            }
        }

        class Result : ILoginResult, IShareResult, IGraphResult, IAppRequestResult
        {
            public string Error { get; }
            public IDictionary<string, object> ResultDictionary { get; }
            public string RawResult { get; }
            public bool Cancelled { get; }
            public AccessToken AccessToken { get; set; }
            /// <summary>
            /// To stays empty here even when the answer lists the recipients under "to"; the
            /// Facebook SDK fills To from that key.
            /// </summary>
            public IEnumerable<string> To { get; } = new List<string>();

            public Result(string error, Dictionary<string, object> values, bool cancelled = false)
            {
                Error = error;
                Cancelled = cancelled;
                ResultDictionary = values;
                RawResult = JsonSerializer.Serialize(values, s_json);
            }
            static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            public static Result Cancel() { return new Result(null, new Dictionary<string, object> { { "cancelled", true } }, true); }
            public static Result Fail(string error) { return new Result(error, new Dictionary<string, object> { { "error", error } }); }
        }
    }
}
