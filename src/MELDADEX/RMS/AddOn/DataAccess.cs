/*
 * Reads and writes per-application settings rows in the RR_Application table, each keyed by an
 * application id plus a setting id (1 for the database version, 2 for the serial key). Reads run
 * on a fresh connection built from the stored connection string, while writes and deletes run on a
 * transaction the caller supplies. So a value written inside a transaction that is still open is
 * not guaranteed to be visible to a later read until that transaction commits. setValue makes
 * writes an upsert that returns the stored text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MELDADEX.RMSPOP.Common;
using MELDADEX.RMSPOP.DB;
using MELDADEX.APP.Common.Helper;

namespace MELDADEX.RMS.AddOn
{
	/// <summary>
	/// Summary description for DataAccess.
	/// </summary>
	public class DataAccess
	{
		/// <summary>
		/// Used by getValue to open its own connections; DbAction.Execute also reads it through
		/// connectionString to open the connection whose transaction is passed back in.
		/// </summary>
		private string m_ConnectionString;

		public DataAccess(string cn)
		{
			m_ConnectionString = cn;
		}

		public string connectionString
		{
			get { return m_ConnectionString; }
		}

		#region " RR_APPLICATION Block "

		// ID
		// 1 = Current database version
		// 2 = Serial Key
		private const int _ID_VERSION = 1;
		/// <summary>
		/// Used only by GetSerialKey and SetSerialKey.
		/// </summary>
		private const int _ID_SERIAL = 2;
	
		/// <summary>
		/// Matches at most one row per AppID/ID pair when used as a single-value read, because
		/// ExecuteScalar returns only the first column of the first row.
		/// </summary>
		private const string _SQL_GETVALUE = @"SELECT Text FROM RR_Application WHERE (AppID = @AppID) AND (ID = @ID) ";
		private const string _SQL_EXIST = @"SELECT ID FROM RR_Application WHERE (AppID = @AppID AND ID = @ID) ";
		private const string _SQL_UPDATE = @"UPDATE RR_Application SET Text = @Value WHERE (AppID = @AppID AND ID = @ID) ";
		private const string _SQL_INSERT = @"INSERT INTO RR_Application (AppID, ID, Text) VALUES (@AppID, @ID, @Value) ";
		/// <summary>
		/// Removes every setting of the application, both version and serial, in one statement.
		/// </summary>
		private const string _SQL_DELETE = @"DELETE FROM RR_Application WHERE (AppID = @AppID) ";
		#endregion
	
		public void GetCurrentDbVersion(AppDb db)
		{
			// Reset first so that a missing row, a null value or a parse failure, all swallowed
			// below, leave the version at 0.0.
			db.DbVersion = 0.0;

			try
			{
				// Commas become dots and the text is parsed with en-US rules, so "2,5" and "2.5"
				// both give 2.5 whatever the machine culture is.
				string v = Convert.ToString(this.getValue(db.AppID, _ID_VERSION)).Replace(',', '.');
				db.DbVersion = Convert.ToDouble(v, System.Globalization.CultureInfo.GetCultureInfo( "en-US" ));
			}
			catch
			{
			}
		}

		public void SetCurrentDbVersion(AppDb db, double version, SqlTransaction tran)
		{
			this.setValue(db.AppID, _ID_VERSION, DecimalHelper.TOSQLString(version), tran);
		}

		public string GetSerialKey(int AppID)
		{
			return Convert.ToString(this.getValue(AppID, _ID_SERIAL));
		}

		public string SetSerialKey(int AppID, string serial, SqlTransaction tran)
		{
			return Convert.ToString(this.setValue(AppID, _ID_SERIAL, serial, tran));
		}

		private object getValue(int AppID, int ID)
		{
			return SqlHelper.ExecuteScalar(m_ConnectionString, CommandType.Text, _SQL_GETVALUE,
				new SqlParameter("@AppID", AppID),
				new SqlParameter("@ID", ID));
		}

		private object setValue(int AppID, int ID, string Value, SqlTransaction tran)
		{
			object v = null;
			// A missing row makes ExecuteScalar return null, and Convert.ToInt32 turns that into
			// 0. With setting ids 1 and 2, 0 never equals ID, so that case goes to the insert
			// branch.
			bool isExist = (Convert.ToInt32(SqlHelper.ExecuteScalar(tran, CommandType.Text, _SQL_EXIST, 
				new SqlParameter("@AppID", AppID), 
				new SqlParameter("@ID", ID))) == ID);

			if (isExist)
			{
				// The write and the read-back are sent as one batch. The UPDATE yields no result
				// set, so ExecuteScalar returns the Text selected afterwards.
				v = SqlHelper.ExecuteScalar(tran, CommandType.Text, 
					_SQL_UPDATE + "; " + _SQL_GETVALUE,
					new SqlParameter("@AppID", AppID),
					new SqlParameter("@ID", ID),
					new SqlParameter("@Value", Value));
			}
			else
			{
				v = SqlHelper.ExecuteScalar(tran, CommandType.Text, 
					_SQL_INSERT + "; " + _SQL_GETVALUE,
					new SqlParameter("@AppID", AppID),
					new SqlParameter("@ID", ID),
					new SqlParameter("@Value", Value));
			}
			return v;
		}

		public void DeleteApplication(AppDb db, SqlTransaction tran)
		{
			SqlHelper.ExecuteNonQuery(tran, CommandType.Text, 
				_SQL_DELETE,
				new SqlParameter("@AppID", db.AppID));
		}
	}
}
