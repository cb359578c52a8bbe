// Stand-in for the Parse SDK's ParseUser: sign-up, log-in and the current user, against the local server stand-in.
using System.Threading.Tasks;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		static readonly object currentUserLock = new object();
		static ParseUser _currentUser;
		// The server folder the current user was read from; another folder (GAME_DATA_PATH) has its own session.
		static string _currentUserFolder;

		public ParseUser() : base(UserClassName)
		{
		}

		public string Username
		{
			get { return TryGetValue("username", out string name) ? name : null; }
			set { this["username"] = value; }
		}

		/// <summary>Sent on sign-up only; never read back from the server.</summary>
		public string Password { internal get; set; }

		public static ParseQuery<ParseUser> Query
		{
			get { return new ParseQuery<ParseUser>(UserClassName); }
		}

		/// <summary>The logged-in user, kept across runs as the SDK does (the session is stored beside the server's data).</summary>
		public static ParseUser CurrentUser
		{
			get
			{
				lock (currentUserLock)
				{
					if (_currentUserFolder != LocalParseServer.folder)
					{
						_currentUserFolder = LocalParseServer.folder;
						var row = LocalParseServer.LoadSessionUser();
						_currentUser = row != null ? (ParseUser)FromServerRow(UserClassName, row) : null;
					}
					return _currentUser;
				}
			}
			private set
			{
				lock (currentUserLock)
				{
					_currentUserFolder = LocalParseServer.folder;
					_currentUser = value;
					LocalParseServer.StoreSessionUser(value?.ObjectId);
				}
			}
		}

		/// <summary>Fails with UsernameTaken when another user has the name; the new user becomes the current one.</summary>
		public Task SignUpAsync()
		{
			return Task.Run(() =>
			{
				ApplyServerRow(LocalParseServer.SignUp(Username, Password, TakeChanges()), false);
				Password = null;
				CurrentUser = this;
			});
		}

		/// <summary>Fails with ObjectNotFound unless the name exists and the password matches the stored one.</summary>
		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return Task.Run(() =>
			{
				var user = (ParseUser)FromServerRow(UserClassName, LocalParseServer.LogIn(username, password));
				CurrentUser = user;
				return user;
			});
		}

		public static Task LogOutAsync()
		{
			return Task.Run(() => LogOut());
		}

		public static void LogOut()
		{
			CurrentUser = null;
		}
	}
}
