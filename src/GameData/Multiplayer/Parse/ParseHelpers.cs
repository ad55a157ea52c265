/*
 * Shared Parse helpers: the access control list given to new objects, and error logging for failed
 * Parse tasks.
 */
using System;
using System.Threading.Tasks;
using Parse;
using Utils;

using Debug = UnityEngine.Debug;

namespace GameData.Multiplayer.Parse
{
    public static class ParseHelpers
    {
        /// <summary>
        /// Built fresh on each read: owner access for the current user when there is one, public
        /// read, and no public write.
        /// </summary>
        public static ParseACL defaultACL
        {
            get
            {
                var currentUser = ParseUser.CurrentUser;
                var acl = currentUser != null ? new ParseACL (currentUser) : new ParseACL ();
                acl.PublicReadAccess = true;
                acl.PublicWriteAccess = false;
                return acl;
            }
        }

        /// <summary>
        /// Logs each inner exception's message and, for a Parse error, its code.
        /// </summary>
        public static void LogParseResponseErrors (Task parseResponse)
        {
            // A task that did not fault has a null Exception, so succeeded or canceled tasks log
            // nothing.
            if (parseResponse.Exception == null)
                return;
            foreach (Exception exception in parseResponse.Exception.InnerExceptions) {
                if (exception.Message != null) {
                    Debug.LogError (exception.Message);
                }
                if (exception is ParseException) {
                    Debug.LogError (((ParseException)exception).Code.ToString ());
                }
            }
        }
    }
}
