using System;
using System.Data.SqlClient;
using MELDADEX.RMSPOP.Common;

namespace MELDADEX.RMSPOP.DB
{
	/// <summary>
	/// Connection tests and table look-ups on a store database.
	/// </summary>
	public class DataAccess
	{
		private const string _SQL_TABLE_EXISTS = @"SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = @Name) ";

		private DataAccess()
		{
		}

		public static bool TableExists(SqlConnection cn, string name)
		{
			using (SqlCommand cmd = new SqlCommand(_SQL_TABLE_EXISTS, cn))
			{
				cmd.Parameters.AddWithValue("@Name", name);
				return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
			}
		}

		public static bool TableExists(string connectionString, string name)
		{
			using (SqlConnection cn = new SqlConnection(connectionString))
			{
				cn.Open();
				return TableExists(cn, name);
			}
		}

		/// <summary>
		/// Opens and closes a connection; the connection's error is thrown.
		/// </summary>
		public static void TestConnectionRaw(dbConnection cn)
		{
			using (SqlConnection connection = new SqlConnection(cn.ToString()))
			{
				connection.Open();
			}
		}

		public static bool TestConnection(dbConnection cn)
		{
			try
			{
				TestConnectionRaw(cn);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the session's store type: HQ when the database has an HQConfiguration table.
		/// </summary>
		public static void InitSession(SessionRMS session)
		{
			session.Store.Type = TableExists(session.ConnectionString, "HQConfiguration") ? StoreType.HQ : StoreType.Store;
		}
	}
}
