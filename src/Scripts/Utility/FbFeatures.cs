/*
 * Runs Facebook actions (feed shares and app requests) only once the SDK is initialized and the
 * user is logged in. runWork runs an action at once when both hold; otherwise it queues the action
 * and starts initialization, which continues into login. On a successful login the oldest queued
 * action is handed back to runWork, which now runs it; a failed login empties the queue and
 * reports failure to each ShareData or AppReqiest callback. The single shared instance owns the
 * queue, so every caller feeds the same login flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

namespace Utility
{
    public class FbFeatures
    {
        /// <summary>
        /// Unit of work held by the queue; run is reached through runWork, which checks
        /// initialization and login first.
        /// </summary>
        public interface IFbActive
        {
            void run();
        }

        static FbFeatures m_features = null;
        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards, so all
        /// callers share one queue.
        /// </summary>
        public static FbFeatures getInstance()
        {
            if (m_features == null)
            {
                m_features = new FbFeatures();
            }

            return (FbFeatures.m_features);
        }

        /// <summary>
        /// Actions waiting for init and login, served first in, first out; each successful login
        /// path dequeues one item.
        /// </summary>
        Queue<IFbActive> m_sharedataQueue = new Queue<IFbActive>();

        /// <summary>
        /// A null action is ignored; otherwise the action either runs now or waits in the queue
        /// while login is attempted.
        /// </summary>
        public void runWork(IFbActive _actice)
        {
            if (_actice != null)
            {
                if (FB.IsInitialized && FB.IsLoggedIn)
                {
                    _actice.run();
                }
                else
                {
                    // enqueue the operation
                    m_sharedataQueue.Enqueue(_actice);
                    // Start login process
                    doInit();
                }
            }
        }

        private void doInit()
        {
            // An initialized SDK goes straight to login; otherwise FB.Init calls doLogin once
            // initialization completes, so login never starts before init.
            if (FB.IsInitialized)
            {
                doLogin();
            }
            else
            {
                // Initialize the Facebook SDK
                FB.Init(doLogin);
            }
        }

        private void doLogin()
        {
            // The login dialog is shown only when no user is logged in; when one already is, the
            // oldest queued action goes to runWork, which finds both conditions true and runs it.
            if (!FB.IsLoggedIn)
            {
                List<string> readPermissions = new List<string>();
                readPermissions.Add("public_profile");
                readPermissions.Add("email");
                readPermissions.Add("user_friends");

                // AuthCallback receives the outcome and decides whether queued work runs or is
                // failed.
                FB.LogInWithReadPermissions(readPermissions, AuthCallback);
            }
            else
            {
                runWork(m_sharedataQueue.Dequeue());
            }
        }

        private void AuthCallback(ILoginResult result)
        {
            string errorMessage = ((IResult)result).Error;
            // result.Error returns null if login successful
            if (string.IsNullOrEmpty(errorMessage) && FB.IsLoggedIn)
            {
                runWork(m_sharedataQueue.Dequeue());
            }
            else
            {
                // about destroying the queue: each share hears of its failure
                while (m_sharedataQueue.Count > 0)
                {
                    // Each drained item is tested against both action types; any other IFbActive
                    // is dropped without notice, and a null error reaches callbacks as an empty
                    // string.
                    IFbActive item = m_sharedataQueue.Dequeue();
                    ShareData share = item as ShareData;
                    if (share != null && share.callback != null)
                        share.callback(false, errorMessage ?? string.Empty);
                    AppReqiest request = item as AppReqiest;
                    if (request != null && request.callback != null)
                        request.callback(false, errorMessage ?? string.Empty);
                }
            }
        }

        #region action_class
        public class ShareData : IFbActive
        {
            public delegate void Result(bool _bStatus, string _sResult);

            public string toId = string.Empty;

            public Uri link;

            public string linkName = string.Empty;

            public string linkCaption = string.Empty;

            public string linkDescription = string.Empty;

            public Uri picture;

            public string mediaSource = string.Empty;

            public Result callback = null;

            /// <summary>
            /// Maps the share result: cancelled gives (false, ""), no error gives (true, raw
            /// response), any error gives (false, error text); with no callback set the result is
            /// discarded.
            /// </summary>
            void FacebookDelegate(IShareResult result)
            {
                if (callback != null)
                {
                    if (result.Cancelled)
                    {
                        callback(false, string.Empty);
                    }
                    else if (string.IsNullOrEmpty(result.Error))
                    {
                        callback(true, result.RawResult);
                    }
                    else
                    {
                        callback(false, result.Error);
                    }
                }
            }

            public void run()
            {
                // The fields are passed positionally in the order FB.FeedShare expects, so
                // reordering them changes what the dialog shows.
                FB.FeedShare(
                    this.toId,
                    this.link,
                    this.linkName,
                    this.linkCaption,
                    this.linkDescription,
                    this.picture,
                    this.mediaSource,
                    FacebookDelegate
                );
            }
        }

        public class AppReqiest : IFbActive
        {
            public delegate void Result(bool _bStatus, string _sResult);

            public string sMessage = string.Empty;

            public IEnumerable<string> to;

            public IEnumerable<object> filters;

            public IEnumerable<string> excludeIds;

            public System.Nullable<int> maxRecipients = 0;

            public string data = string.Empty;

            public string title = string.Empty;

            public Result callback = null;

            public AppReqiest()
            {
                sMessage = "";
                // The default filter limits the request picker to people who do not use the app;
                // set filters after construction to change it.
                filters = new List<object> { "app_non_users" };
                maxRecipients = 0;
                data = "";
                title = "";
            }

            public void run()
            {
                // Only to, filters, excludeIds, data and title reach the SDK here; the fifth
                // argument is passed as null.
                FB.AppRequest(this.sMessage, this.to, this.filters, this.excludeIds, null, this.data, this.title, FacebookDelegate);
            }

            /// <summary>
            /// Same mapping as ShareData: cancelled gives (false, ""), success gives (true, raw
            /// response), an error gives (false, error text).
            /// </summary>
            void FacebookDelegate(IResult result)
            {
                if (callback != null)
                {
                    if (result.Cancelled)
                    {
                        callback(false, string.Empty);
                    }
                    else if (string.IsNullOrEmpty(result.Error))
                    {
                        callback(true, result.RawResult);
                    }
                    else
                    {
                        callback(false, result.Error);
                    }
                }
            }

            public class JsonResult
            {
                public string request = string.Empty;
                public string to = string.Empty;
            }
        }
        #endregion action_class
    }
}
