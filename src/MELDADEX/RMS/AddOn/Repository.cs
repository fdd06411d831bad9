/*
 * Holds fixed text used across the add-on: form captions, the login failure message, model option
 * names such as File, Install or Truncate, the database access error, confirmation and success
 * messages, and grid button labels. All members are public string constants, so their values are
 * compiled into any code that uses them.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace MELDADEX.RMS.AddOn
{
    public class Repository
    {
        #region Control Text
        public const string Version = "Version :";
        public const string LoginFormTitle = "Login";
        public const string LoginFail = "The user was not found or the password is incorrect.";
        #endregion

        #region Controller
        public const string English = "English";
        #endregion

        #region Model
        public const string File = "File";
        public const string EventLog = "Event Log";
        public const string None = "None";
        /// <summary>
        /// Gives the same None text under a separate name.
        /// </summary>
        public const string AdminNone = "None";
        public const string Install = "Install";
        public const string Remove = "Remove";
        public const string Upgrade = "Upgrade";
        public const string Fix = "Fix";
        public const string Truncate = "Truncate";
        public const string Index = "Index";
        public const string Script = "Script";
        public const string ERRDATAACCESS = "Couldn't access RMS Database.";
        #endregion

        #region Messages
        public const string MSGASKSURE = "Are you sure?";
        public const string MSGTRANOK = "Operation Successful.";
        #endregion

        #region GridInfo
        public const string Connect = "Connect";
        public const string Back = "Back";
        #endregion
    }
}
