/*
 * Logs the game in to the Parse server with an account identity that is generated on first use and
 * saved in local user data, so later runs reuse the same user. InitiateLogin compares the current
 * session's username with the stored credentials. If they match, it raises "MultiplayerLoggedIn"
 * at once. Otherwise it logs out any other session, queries whether the stored username exists,
 * then either logs in or signs up, raising the same event on success. The loginInProgress flag
 * guards against a second concurrent attempt, and LogOut waits for it to clear.
 */
using UnityEngine;
using Opencoding.CommandHandlerSystem;
using Parse;
using System.Linq;
using System;
using Newtonsoft.Json.Linq;

namespace GameData.Multiplayer.Parse
{
	public static class AutomaticUserCreation 
	{
		public static bool loginInProgress { get; private set; }

		public static void InitiateLogin() // Security - automatic login. Passwords are generated from GUIDs to provide strong passwords. Never entered manually
		{
		    Utils.Log("Initiating Async Multiplayer Login");

			// A call made while a login is running only logs its message and returns; it neither
			// starts a second attempt nor raises an event.
			if (!loginInProgress)
			{
				loginInProgress = true;
				
				string currentUsername = ParseUser.CurrentUser != null ? ParseUser.CurrentUser.Username : null;

				var userCreds = UserCredentials.GetUserCredentials();
				// Either no session or a session for a different username leads to the full
				// query-then-login path.
				if( (currentUsername == null) || (currentUsername != userCreds.userName))
				{

					Action logInAction = () =>
					{
						// Looks the username up first to choose between LogInAsync and
						// SignUpAsync, since signing up an existing name or logging in a missing
						// one would fail.
						ParseUser.Query.WhereEqualTo("username", userCreds.userName).FindAsync().ContinueWith( t =>
						{
							if (t.IsFaulted || t.IsCanceled)
							{
								ParseHelpers.LogParseResponseErrors(t);
								loginInProgress = false;
								return;
							}

							var matchingUsers = t.Result;
							int userCount = matchingUsers.Count();
							bool existingUser = userCount > 0;

							Utils.Log("AutomaticUserCreation: Logging in to Parse with (" + (existingUser ? "existing" : "new") + ") user name " + userCreds.userName);
							if (existingUser)
							{
								ParseUser.LogInAsync( userCreds.userName, userCreds.password ).ContinueWith( parseResponse =>
								{
									if (parseResponse.IsFaulted || parseResponse.IsCanceled)
									{
										ParseHelpers.LogParseResponseErrors(parseResponse);
									}
									else
									{
										Utils.Log("AutomaticUserCreation: Parse login Successful" );
										   
										DynamicEvent.Raise("MultiplayerLoggedIn");
									}
									// Cleared on both failure and success so a later InitiateLogin
									// can try again. Failure raises no event, so listeners never
									// hear about it.
									loginInProgress = false;
								});
							}
							else
							{
								var user = new ParseUser(); 
								user.Username = userCreds.userName;
								user.Password = userCreds.password;
								user.ACL = ParseHelpers.defaultACL;
								user.SignUpAsync().ContinueWith( parseResponse =>
								{
									if (parseResponse.IsFaulted || parseResponse.IsCanceled)
									{
										ParseHelpers.LogParseResponseErrors(parseResponse);
									}
									else
									{
									    Utils.Log("AutomaticUserCreation: Parse signup successful" );

									    DynamicEvent.Raise("MultiplayerLoggedIn");
									}
									loginInProgress = false;
								});
							}
						});
					};

					// A different user's session is closed first, and the login action runs only
					// from the logout's continuation, so the query and login don't overlap the old
					// session.
					if (currentUsername != null)
					{
						ParseUser.LogOutAsync().ContinueWith( task =>
						{
							if (task.IsFaulted == true)
							{
								ParseHelpers.LogParseResponseErrors(task);
								loginInProgress = false;
							}
							else // Successfully logged out
							{
								logInAction.Invoke();
							}
						});
					}
					else // Already logged out
					{
						logInAction.Invoke();
					}
				}
				else // Already logged in as expected user.
				{
					Utils.Log("AutomaticUserCreation: Parse already logged in as expected user (" + currentUsername + ")" );
					DynamicEvent.Raise("MultiplayerLoggedIn");

					loginInProgress = false;
				}
			}
		}
		
		public static bool isLoggedIn {
			get {
				return (ParseUser.CurrentUser != null);
			}
		}
		
		public static void LogOut()
		{
			Utils.Log("Logging out of Parse");
			// Blocks the calling thread, checking every 100 ms, until the running login's
			// callbacks clear the flag, so a login finishing afterwards can't re-establish a
			// session just closed.
			while( loginInProgress )
			{
				System.Threading.Thread.Sleep(100);
			}
			ParseUser.LogOut();
		}	
		
		private struct UserCredentials
		{
			private enum SetupType
			{
				Unique
			}
			
			const string credentialsUserDataLocation = "Multiplayer/Parse/user_credentials.json";
			string _userName;
			string _password;
			bool _existingUser;

			/// <summary>
			/// The only place names are generated: "UNITY_" followed by a new GUID, with a second,
			/// separate GUID as the password.
			/// </summary>
			private UserCredentials( SetupType setupType)
			{
				_userName = "UNITY_" + Guid.NewGuid().ToString();
				_password = System.Guid.NewGuid().ToString();
				_existingUser = false;
			}
			
			public string userName
			{
				get {
					return _userName;
				}
				private set {
					_userName = value;
				}
			}
			
			public string password
			{
				get {
					return _password;
				}
				private set {
					_password = value;
				}
			}

			public bool newUser
			{
				get {
					return !_existingUser;
				}
				set {
					_existingUser = !value;
				}
			}
			
			public bool existingUser
			{
				get {
					return _existingUser;
				}
				private set {
					_existingUser = value;
				}
			}
			
			public static UserCredentials GetUserCredentials()
			{
				// The default struct has a null name and password and _existingUser false, so
				// newUser stays true unless stored values are read below.
				var defaultCreds = new UserCredentials();
				
				// See if there's a pair stored in user data
				string userDataText = Utils.UserData.ReadString(credentialsUserDataLocation);
				if (userDataText != null)
				{
					var userDataJson = Utils.JSON.Deserialise(userDataText);
					var userName = userDataJson.ChildAsObject<string>("UserName");
					var password = userDataJson.ChildAsObject<string>("Password");
					// Both values must be non-empty. A file missing either counts as absent and is
					// overwritten below with a freshly generated pair.
					if(!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password) )
					{
						defaultCreds.userName = userName;
						defaultCreds.password = password;
						defaultCreds.newUser = false;
					}
				}
				
				// If no existing creds found, set up a new one, via the user data
				if (defaultCreds.newUser)
				{
					// The new pair is written to user data before any server call, so if sign-up
					// fails, the next attempt reuses the same pair instead of creating another.
					defaultCreds = new UserCredentials(SetupType.Unique);
					var userCredsJSON = new JObject();
					userCredsJSON.Add("UserName", defaultCreds.userName);
					userCredsJSON.Add("Password", defaultCreds.password);
					Utils.UserData.WriteString(credentialsUserDataLocation, userCredsJSON.ToString());
				}
				return defaultCreds;
			}
			
			public bool GetIsValid()
			{
				return !string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password);
			}
		}
	}
}
