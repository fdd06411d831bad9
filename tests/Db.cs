using System;
using System.Data.SqlClient;
using MELDADEX.APP.Common.Helper;
using MELDADEX.RMSPOP.Common;

namespace MELDADEX.RMS.AddOn.Tests
{
	/// <summary>
	/// The test database behind the SQL Server stand-in, as tests/run.sh sets it up.
	/// </summary>
	static class Db
	{
		static string Setting(string name, string value)
		{
			return Environment.GetEnvironmentVariable(name) ?? value;
		}

		public static dbConnection Connection()
		{
			dbConnection cn = new dbConnection();
			cn.Server = "localhost," + Setting("SQLSERVER_PORT", "1433");
			cn.Database = Setting("RMS_DATABASE", "rms_test");
			cn.User = Setting("RMS_USER", "rms_test");
			cn.Password = Setting("RMS_PASSWORD", "rms_test");
			return cn;
		}

		public static object Scalar(string sql)
		{
			using (SqlConnection cn = new SqlConnection(Connection().ToString()))
			{
				cn.Open();
				return new SqlCommand(sql, cn).ExecuteScalar();
			}
		}

		/// <summary>
		/// Drops the tables that the tests make, so each test starts from an empty database.
		/// </summary>
		public static void Reset()
		{
			Scalar("DROP TABLE IF EXISTS RR_Application, RR_Test, HQConfiguration, RROPT_Configuration");
		}

		public static AppDb App()
		{
			return new AppDb(42, "Test", 1.1,
				new AppDb.AppDbAction(DbActionEnum.Install, 1.1, "-- the add-on's table\nCREATE TABLE RR_Test (\n\tID int NOT NULL\n)\nGO\n"),
				new AppDb.AppDbAction(DbActionEnum.Upgrade, 1.1, "ALTER TABLE RR_Test ADD Note nvarchar(10) NULL\nGO\n"),
				new AppDb.AppDbAction(DbActionEnum.Fix, 1.1, "INSERT INTO RR_Test (ID) VALUES (1)\nGO\n"),
				new AppDb.AppDbAction(DbActionEnum.Remove, 0, "DROP TABLE RR_Test\nGO\n"),
				new AppDb.AppDbAction(DbActionEnum.Delete, 0, "DROP TABLE RR_Test\nGO\n"));
		}
	}
}
