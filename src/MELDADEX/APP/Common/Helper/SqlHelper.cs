/*
 * Thin SqlClient wrappers. The connection-string overload opens and disposes its own connection
 * for one scalar, while the transaction overloads use the transaction's connection, which the
 * caller keeps open and then commits or rolls back.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace MELDADEX.APP.Common.Helper
{
	/// <summary>
	/// Runs commands on a connection string or inside a transaction.
	/// </summary>
	public class SqlHelper
	{
		private SqlHelper()
		{
		}

		public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] parameters)
		{
			using (SqlConnection cn = new SqlConnection(connectionString))
			{
				cn.Open();
				using (SqlCommand cmd = createCommand(cn, null, commandType, commandText, parameters))
					return cmd.ExecuteScalar();
			}
		}

		public static object ExecuteScalar(SqlTransaction tran, CommandType commandType, string commandText, params SqlParameter[] parameters)
		{
			using (SqlCommand cmd = createCommand(tran.Connection, tran, commandType, commandText, parameters))
				return cmd.ExecuteScalar();
		}

		public static int ExecuteNonQuery(SqlTransaction tran, CommandType commandType, string commandText, params SqlParameter[] parameters)
		{
			using (SqlCommand cmd = createCommand(tran.Connection, tran, commandType, commandText, parameters))
				return cmd.ExecuteNonQuery();
		}

		private static SqlCommand createCommand(SqlConnection cn, SqlTransaction tran, CommandType commandType, string commandText, SqlParameter[] parameters)
		{
			// The transaction must be set on the command, because SqlClient refuses to run a
			// command on a connection that has a pending local transaction otherwise. It is null
			// for the connection-string overload.
			SqlCommand cmd = new SqlCommand(commandText, cn, tran);
			cmd.CommandType = commandType;
			cmd.Parameters.AddRange(parameters);
			return cmd;
		}
	}
}
