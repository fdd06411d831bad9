/*
 * Checks add-on database versions against what each application expects and opens the admin form
 * to install or upgrade them. Check reads every stored version through DataAccess. In silent mode
 * a mismatch throws at once, and otherwise the form is shown followed by a second verification
 * pass. The ShowAdmin overloads open the same form directly, from either a session or a
 * configuration file, and report errors in a message instead of throwing. The remaining methods
 * test a connection and report the result in message boxes.
 */
using System;
using System.Windows.Forms;

using MELDADEX.RMSPOP.Common;
using MELDADEX.RMSPOP.DB;
using MELDADEX.APP.Common.Helper;
using MELDADEX.APP.Resources;

namespace MELDADEX.RMS.AddOn
{
	/// <summary>
	/// Summary description for DbManagement.
	/// </summary>
	public class DbManagement
	{
		private DbManagement()
		{
		}

		/// <summary>
		/// CheckDatabase
		/// </summary>
		public static void Check(SessionRMS session, bool silent, params AppDb[] list)
		{
			if (list == null)
				return;

			foreach(AppDb item in list)
			{
				// Each AppDb takes the store type from the session before its version is read or
				// the form loads it.
				item.DbType = session.Store.Type;
			}

			DataAccess da = new DataAccess(session.ConnectionString);
			int passes = 1;

			// passes starts at 1, so there is a single pass. After an interactive upgrade it
			// becomes 2, and a second pass re-reads every version.
			for(int pass = 0; pass < passes; pass++)
			{
				for(int i = 0; i < list.Length; i++)
				{
					AppDb db = list[i];
					da.GetCurrentDbVersion(db);
					if (db.AppVersion != db.DbVersion)
					{
						if (silent || pass > 0)
							throw new Exception(string.Format("{0} Database has to be version {1} not {2}.", db.AppName, db.AppVersion, db.DbVersion));

						// The inner loop carries on after the form closes, so each later mismatch
						// in this pass opens the form again. For example, with two mismatched
						// entries, the form opens at index 0 and then at index 1, and then pass 1
						// re-reads both versions and throws on any that still differ.
						passes = 2;
						if (db.DbVersion != 0.0)
							AppConstants.ShowError(string.Format("{0} Database has to be version {1} not {2}.", db.AppName, db.AppVersion, db.DbVersion));

						// The index of the mismatching entry is passed as the form's selected
						// index.
						ShowForm(session.ConnectionParam, list, i, da, session);
					}
				}
			}
		}

		/// <summary>
		/// ShowAdmin
		/// </summary>
		public static bool ShowAdmin(SessionRMS session, params AppDb[] list)
		{
			bool result = false;

			try
			{
				foreach(AppDb item in list)
				{
					item.DbType = session.Store.Type;
				}

				DataAccess da = new DataAccess(session.ConnectionString);
				// Unlike Check, a failure here is shown as a message and the method returns false.
				result = ShowForm(session.ConnectionParam, list, 0, da, session);
			}
			catch (Exception ex)
			{
				AppConstants.ShowError(ex.Message);
			}

			return result;
		}

		/// <summary>
		/// ShowAdmin
		/// </summary>
		public static bool ShowAdmin(SessionRMS _SessionRMS, string appName, params AppDb[] list)
		{
			bool result = false;

			try
			{
				RmsAppConfig rmsApp = ConfigManagement.ReadConfig(appName);
				ExceptionMng.Mode = rmsApp.Exception;
				// This overload takes its connection from the application's configuration file. It
				// passes no DataAccess and does not set DbType on the list.
				result = ShowForm(rmsApp.Database, list, 0, null, _SessionRMS);
			}
			catch (Exception ex)
			{
				AppConstants.ShowError(ex.Message);
			}

			return result;
		}

		/// <summary>
		/// ShowForm
		/// </summary>
		private static bool ShowForm(dbConnection cn, AppDb[] list, int index, DataAccess da, SessionRMS currentSession)
		{
			frmAdmin frm = new frmAdmin(currentSession);
            bool load = frm.LoadForm(cn, list, index, da);
			bool result = false;
			// When LoadForm fails, no dialog appears and false is returned. Otherwise the result
			// is the form's Executed flag.
			if (load)
			{
				frm.ShowDialog();
				result = frm.Executed;
			}
			frm.Dispose();
			return result;
		}

		/// <summary>
		/// TestConnection
		/// </summary>
		public static void TestConnection(dbConnection cn)
		{
			try
			{
				RMSPOP.DB.DataAccess.TestConnectionRaw(cn);
				MessageBox.Show(AppResource.MSG_DATA_ACCESS, "Connect to Database", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Connect to Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// TestConnection
		/// </summary>
		public static void TestHQConnection(dbConnection cn)
		{
			try
			{
				// The string form of cn is used for the check. A database without HQConfiguration
				// gets a warning rather than an error.
				if (!RMSPOP.DB.DataAccess.TableExists(cn.ToString(), "HQConfiguration"))
					MessageBox.Show(AppResource.MSG_HQ_DB_ALLOWED, "Connect to Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				else
					MessageBox.Show(AppResource.MSG_DATA_ACCESS, "Connect to Database", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Connect to Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Checks whether RROPT_Configuration exists at HQ
		/// 
		/// </summary>
		/// <param name="cn">dbConnection instance</param>
		/// <returns></returns>
		public static bool CheckTableExistAtHQ(dbConnection cn)
		{
			bool result = false;
			try
			{
				// The method returns true only when RROPT_Configuration is missing, after it has
				// shown the install warning. An existing table or a failed check returns false.
				if (!RMSPOP.DB.DataAccess.TableExists(cn.ToString(), "RROPT_Configuration"))
				{
					MessageBox.Show(AppResource.MSG_INSTALL_TABLE_ATHQ, "Install tables at HQ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = true;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Install tables at HQ", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return result;
		}
	}
}
