using System;
using System.Data.SqlClient;

namespace MELDADEX.RMSPOP.Common
{
	/// <summary>
	/// The parts of a SQL Server connection that the settings and the admin dialog keep.
	/// </summary>
	public class dbConnection
	{
		public string Server;
		public string Database;
		public string User;
		public string Password;

		/// <summary>
		/// The SQL Server connection string with SQL Server authentication.
		/// </summary>
		public override string ToString()
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = Server ?? "";
			builder.InitialCatalog = Database ?? "";
			builder.UserID = User ?? "";
			builder.Password = Password ?? "";
			return builder.ConnectionString;
		}
	}
}
