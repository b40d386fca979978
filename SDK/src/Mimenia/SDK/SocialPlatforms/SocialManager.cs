using System;
using System.Collections.Generic;
using Facebook.Unity;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.SocialPlatforms
{
    /// <summary>
    /// The player's Facebook session: login and logout, the friends list and friend invites.
    /// </summary>
    public static class SocialManager
    {
        public class SocialData
        {
            public string id;
            public string name;

            public SocialData(string _id, string _name)
            {
                id = _id;
                name = _name;
            }
        }

        private static readonly string[] readPermissions = { "public_profile", "user_friends" };

        /// <summary>
        /// Friends of the logged-in player who play the game; empty until loaded after a login.
        /// </summary>
        public static readonly List<SocialData> friends = new List<SocialData>();

        public static bool facebookLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        /// <summary>
        /// Shows the login dialog (initialising the SDK first); onLoggedIn runs only after a
        /// successful login, once the friends are requested.
        /// </summary>
        public static void FacebookLogin(Action _onLoggedIn)
        {
            if (!FB.IsInitialized)
            {
                FB.Init(() => FacebookLogin(_onLoggedIn));
                return;
            }

            FB.LogInWithReadPermissions(readPermissions, _result =>
            {
                if (!FB.IsLoggedIn)
                {
                    Debug.Log("Facebook login failed: " + (_result.Cancelled ? "cancelled" : _result.Error));
                    return;
                }
                LoadFriends();
                if (_onLoggedIn != null)
                    _onLoggedIn();
            });
        }

        public static void FacebookLogout()
        {
            FB.LogOut();
            friends.Clear();
        }

        /// <summary>
        /// Invites the player's Facebook friends to the game.
        /// </summary>
        public static void AppRequest()
        {
            FB.AppRequest("Come and build your town with me in " + CurrentBundle.name + "!", title: CurrentBundle.name, callback: _result =>
            {
                if (!string.IsNullOrEmpty(_result.Error))
                    Debug.Log("Facebook invite not sent: " + _result.Error);
            });
        }

        private static void LoadFriends()
        {
            FB.API("/me/friends?fields=id,name", HttpMethod.GET, _result =>
            {
                friends.Clear();
                if (!string.IsNullOrEmpty(_result.Error))
                {
                    Debug.Log("Facebook friends not loaded: " + _result.Error);
                    return;
                }

                object data;
                if (_result.ResultDictionary.TryGetValue("data", out data) && data is List<object>)
                {
                    foreach (object entry in (List<object>)data)
                    {
                        var friend = entry as IDictionary<string, object>;
                        if (friend != null && friend.ContainsKey("id"))
                            friends.Add(new SocialData(friend["id"].ToString(), friend.ContainsKey("name") ? friend["name"].ToString() : string.Empty));
                    }
                }
                Statistics.SetUserFriendCount(friends.Count);
            });
        }
    }
}
