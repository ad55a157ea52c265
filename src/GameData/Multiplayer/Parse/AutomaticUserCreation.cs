/*
 * Signs this device into Parse using credentials kept in local user data, and creates those
 * credentials on first use. InitiateLogin gets the stored or newly generated credentials and logs
 * out any other current user. It then queries for the username, logs in if the user exists and
 * signs up if not, and raises "MultiplayerLoggedIn" on success. The static loginInProgress flag
 * blocks overlapping attempts and is cleared at each end of the async chain; LogOut waits on that
 * flag. isParseInitialised reads ParseUser.CurrentUser and treats any exception as "not
 * initialised".
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Parse;
using Utils;
using System;

namespace GameData.Multiplayer.Parse
{
	public static class AutomaticUserCreation
	{
		public static bool loginInProgress { get; private set; }

		public static void InitiateLogin ()
		{
			// The flag is set synchronously before any async work starts, so a second call made
			// while the chain runs returns at once without doing anything.
			if (isParseInitialised && !loginInProgress) {
				loginInProgress = true;
				string currentUserName = ParseUser.CurrentUser == null ? null : ParseUser.CurrentUser.Username;
				UserCredentials userCreds = UserCredentials.GetUserCredentials ();
				// If the current Parse user already has the stored username, no network work is
				// needed, so the else branch reports success straight away.
				if (currentUserName == null || currentUserName != userCreds.userName) {
					// Kept as a deferred action so it can run either at once or from inside the
					// logout continuation.
					Action logInAction = () => {
						ParseUser.Query.WhereEqualTo ("username", userCreds.userName).FindAsync ()
							.ContinueWith (t => {
								// A failed query ends the sign-in. If the username already exists the
								// device logs in; otherwise it signs up with those credentials.
								if (t.IsFaulted || t.IsCanceled) {
									ParseHelpers.LogParseResponseErrors (t);
									loginInProgress = false;
								} else if (t.Result.Count () > 0) {
									ParseUser.LogInAsync (userCreds.userName, userCreds.password)
										.ContinueWith (parseResponse => {
											if (parseResponse.IsFaulted || parseResponse.IsCanceled) {
												ParseHelpers.LogParseResponseErrors (parseResponse);
											} else {
												DynamicEvent.Raise ("MultiplayerLoggedIn");
											}
											// Cleared after both failure and success so that a
											// later InitiateLogin call can try again.
											loginInProgress = false;
										});
								} else {
									// defaultACL gives public read access and denies public write;
									// its owner entry depends on whatever ParseUser.CurrentUser is
									// at this moment.
									var user = new ParseUser {
		                                Username = userCreds.userName,
		                                Password = userCreds.password,
		                                ACL = ParseHelpers.defaultACL
		                            };
									user.SignUpAsync ().ContinueWith (parseResponse => {
										if (parseResponse.IsFaulted || parseResponse.IsCanceled) {
											ParseHelpers.LogParseResponseErrors (parseResponse);
										} else {
											DynamicEvent.Raise ("MultiplayerLoggedIn");
										}
										loginInProgress = false;
									});
								}
							});
					};

					if (currentUserName != null) {
						// A failed logout ends the sign-in, so it clears loginInProgress too.
						ParseUser.LogOutAsync ().ContinueWith (task => {
							if (task.IsFaulted) {
								ParseHelpers.LogParseResponseErrors (task);
								loginInProgress = false;
							} else {
								logInAction.Invoke ();
							}
						});
					} else {
						logInAction.Invoke ();
					}
				} else {
					DynamicEvent.Raise ("MultiplayerLoggedIn");
					loginInProgress = false;
				}
			}
		}

		/// <summary>
		/// Reading ParseUser.CurrentUser is used only as a probe, and its value is discarded; any
		/// exception it throws makes the result false.
		/// </summary>
		public static bool isParseInitialised {
			get {
				bool ret = true;
				try {
					_ = ParseUser.CurrentUser;
				} catch (Exception) {
					ret = false;
				}
				return ret;
			}
		}
		/// <summary>
		/// Needs both an initialised Parse and a current user, and does not look at
		/// loginInProgress.
		/// </summary>
		public static bool isLoggedIn {
			get {
				return isParseInitialised && ParseUser.CurrentUser != null;
			}
		}

		/// <summary>
		/// Blocks the calling thread, checking every 100 ms, until any running InitiateLogin chain
		/// clears loginInProgress, so this logout does not interleave with a login still in flight.
		/// </summary>
		public static void LogOut ()
		{
			while (loginInProgress) {
				System.Threading.Thread.Sleep (100);
			}
			ParseUser.LogOut ();
		}

		/// <summary>
		/// Value type holding a username, a password, and whether they were read from storage.
		/// </summary>
		private struct UserCredentials
		{
			private const string credentialsUserDataLocation = "Multiplayer/Parse/user_credentials.json";

			/// <summary>
			/// Returns the stored pair when the JSON file has a non-empty UserName and a non-empty
			/// Password. Otherwise it generates a new pair and writes it back so that later calls
			/// reuse it. For example, a file with no Password field, or no file at all, leaves
			/// newUser true, so a fresh pair is created and the file is overwritten.
			/// </summary>
			public static UserCredentials GetUserCredentials ()
			{
				// A default struct has _existingUser false, so newUser starts true and stays true
				// unless both fields are read.
				UserCredentials ret = new UserCredentials ();
				bool shouldWrite = false;

				string jsonFromFile = UserData.ReadString (credentialsUserDataLocation);
				if (jsonFromFile != null) {
					var root = JSON.Deserialise (jsonFromFile);

					string readUserName = root.ChildAsObject<string> ("UserName");
					string readPassword = root.ChildAsObject<string> ("Password");
					if (!string.IsNullOrEmpty (readUserName) && !string.IsNullOrEmpty (readPassword)) {
						ret.userName = readUserName;
						ret.password = readPassword;
						ret.newUser = false;
					}
				}

				if (ret.newUser) {
					shouldWrite = true;
					ret = new UserCredentials (SetupType.Unique);
				}

				if (shouldWrite) {
					var root = new JObject ();
					root.Add ("UserName", ret.userName);
					root.Add ("Password", ret.password);
					UserData.WriteString (credentialsUserDataLocation, root.ToString ());
				}

				return ret;
			}

			private enum SetupType
			{
				Unique
			}

			/// <summary>
			/// The username is "UNITY_" followed by a GUID, and the password is a separate GUID.
			/// </summary>
			UserCredentials (SetupType setupType)
			{
				//Use Guid to create some random username and password (if we want to use existing account system we can change here)
				this._userName = "UNITY_" + Guid.NewGuid ().ToString ();
				this._password = Guid.NewGuid ().ToString ();
				_existingUser = false;
			}

			public bool GetIsValid ()
			{
				//Make sure the user name and password are valid before we return them
				return !string.IsNullOrEmpty (userName) && !string.IsNullOrEmpty (password);
			}

			private string _userName;
			public string userName {
				get {
					return _userName;
				}
				private set {
					_userName = value;
				}
			}

			private string _password;
			public string password {
				get {
					return _password;
				}
				private set {
					_password = value;
				}
			}

			private bool _existingUser;
			/// <summary>
			/// An inverted view of _existingUser; setting newUser or existingUser changes the same
			/// field.
			/// </summary>
			public bool newUser {
				get {
					return !_existingUser;
				}
				set {
					_existingUser = !value;
				}
			}

			public bool existingUser {
				get {
					return _existingUser;
				}
				private set {
					_existingUser = value;
				}
			}
		}
    }
}
