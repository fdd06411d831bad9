/*
 * Runs SQL scripts and add-on database actions inside transactions, and keeps an interop assembly
 * in step with a DLL found through the registry. Execute first makes sure RR_Application exists,
 * using an embedded script run in its own committed transaction. It then runs the action's hooks
 * and script, and records the new version or deletes the application's settings through
 * DataAccess, all in one transaction. ExecuteScript splits a stream into batches on lines reading
 * GO. GenerateInteropAssembly and IsNeedToCreateQSRulesInterop share a registry value holding the
 * DLL's file version.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

using MELDADEX.RMSPOP.DB;
using MELDADEX.APP.Common.Helper;
using MELDADEX.RMSPOP.Common;
using Microsoft.Win32;

namespace MELDADEX.RMS.AddOn
{
	/// <summary>
	/// Summary description for DbAction.
	/// </summary>
	public class DbAction
	{
		private DbAction()
		{
		}

		/// <summary>
		/// Execute
		/// </summary>
		public static void Execute(AppDb db, AppDb.AppDbAction dba, DataAccess da)
		{
			using(SqlConnection cn = new SqlConnection(da.connectionString))
			{
				cn.Open();
				// The table is created before the main transaction starts, so a later failure of
				// the action script does not undo the table creation.
				if (RMSPOP.DB.DataAccess.TableExists(cn, "RR_Application") == false)
				{
					CreateApplicationTable(cn);
				}

				using(SqlTransaction tran = cn.BeginTransaction())
				{
					try
					{
						db.BeforeProcessScript(dba, tran);
						DbAction.ExecuteScript(dba.Command, tran);
						db.AfterProcessScript(dba, tran);

						if (dba.Action == DbActionEnum.Delete)
						{
							da.DeleteApplication(db, tran);
						}
						else
						{
							// The new version is written only when it differs from the version
							// currently held in db. A Delete action writes no version.
							if (dba.DbVersion != db.DbVersion)
							{
								da.SetCurrentDbVersion(db, dba.DbVersion, tran);
							}
						}
						tran.Commit();
					}
					catch(Exception ex)
					{
						// Every step shares this transaction, so a failure in any hook, the script
						// or the settings write rolls all of them back.
						tran.Rollback();
						throw ex;
					}
				}
			}
		}

		/// <summary>
		/// InitTable
		/// </summary>
		private static void CreateApplicationTable(SqlConnection cn)
		{
			using(SqlTransaction tran = cn.BeginTransaction())
			{
				try
				{
					Assembly thisExe = Assembly.GetExecutingAssembly();
					// The resource name is the assembly name followed by ".SQL.Init.Sql", so the
					// script must be embedded under that path in this assembly.
					System.IO.Stream file = thisExe.GetManifestResourceStream(thisExe.GetName().Name + ".SQL.Init.Sql");
					DbAction.ExecuteScript(file, tran);
					tran.Commit();
				}
				catch(Exception ex)
				{
					tran.Rollback();
					throw ex;
				}
			}
		}

		/// <summary>
		/// ExecuteScript
		/// </summary>
		public static void ExecuteScript(Stream command, SqlTransaction tran)
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			
			StreamReader sr = new StreamReader(command);
			string cmdLine = "";

			try
			{
				if (command != null)
				{
					cmdLine = sr.ReadLine();
					while(cmdLine != null)
					{
						// A batch separator is a line that is GO in any case, with any surrounding
						// whitespace. It flushes the buffered lines as one command, and
						// consecutive separators send nothing because the buffer is empty.
						if ( cmdLine.Trim().ToUpper().CompareTo("GO") == 0 )
						{
							if (str.Length != 0)
							{
								SqlHelper.ExecuteNonQuery(tran, CommandType.Text, str.ToString());
							}
							str.Remove(0, str.Length);
						}
						else if (cmdLine.Trim().Length > 0 && !cmdLine.StartsWith("--"))
						{
							if (str.Length != 0)
								str.Append(" ");
							str.AppendLine(cmdLine);
						}
						
						cmdLine = sr.ReadLine();
					}

					// Sends whatever follows the last GO. For example, "CREATE TABLE T (A int)",
					// then "GO", then an INSERT line gives two commands.
					if (str.ToString().Trim().Length != 0)
						SqlHelper.ExecuteNonQuery(tran, CommandType.Text, str.ToString());
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Closing the reader also closes the stream passed in, so callers must not reuse
				// it.
				sr.Close();
			}
		}

		/// <summary>
		/// CreateConfigTableforUtility
		/// </summary>
		public static void CreateConfigTableforUtility(string constring)
		{
			// Runs the same Init.Sql script as CreateApplicationTable, but on a connection it
			// opens itself from a connection string.
			SqlConnection cnn = new SqlConnection(constring);
			cnn.Open();

			using (cnn)
			using (SqlTransaction tran = cnn.BeginTransaction())
			{
				try
				{
					Assembly thisExe = Assembly.GetExecutingAssembly();
					System.IO.Stream file = thisExe.GetManifestResourceStream(thisExe.GetName().Name + ".SQL.Init.Sql");
					DbAction.ExecuteScript(file, tran);
					tran.Commit();
				}
				catch (Exception ex)
				{
					tran.Rollback();
					throw ex;
				}
			}
		}

		/// <summary>
		/// CreateConfigTableforUtilityBB
		/// </summary>
		public static void CreateConfigTableforUtilityBB(string constring)
		{
			SqlConnection cnn = new SqlConnection(constring);
			cnn.Open();

			using (cnn)
			using (SqlTransaction tran = cnn.BeginTransaction())
			{
				try
				{
					Assembly thisExe = Assembly.GetExecutingAssembly();
					// Unlike the method above, this one runs the embedded CreateConfTable.sql
					// script.
					System.IO.Stream file = thisExe.GetManifestResourceStream(thisExe.GetName().Name + ".SQL.CreateConfTable.sql");
					DbAction.ExecuteScript(file, tran);
					tran.Commit();
				}
				catch (Exception ex)
				{
					tran.Rollback();
					throw ex;
				}
			}
		}

		/// <summary>
		/// Regenerate interop assembly and write its version to the registry.
		/// </summary>
		public static void GenerateInteropAssembly()
		{
			string environmentPath = DbAction.GetQSRulesPath();

			NetCommands.GenerateInterop(environmentPath, "RRQSRulesInterop.dll");

			//Save current QSRules version
			string version = NetCommands.GetFileVersion(environmentPath);
			// Stores the version of the DLL the interop was built from, which
			// IsNeedToCreateQSRulesInterop compares against later.
			RegistryValue.SetValueAndData("SOFTWARE\\Retail Realm\\RR RMS Utilities - Store", "QSRulesVersion", version);
		}

		/// <summary>
		/// IsNeedToCreateQSRulesInterop
		/// </summary>
		public static bool IsNeedToCreateQSRulesInterop()
		{
			bool result = false;
		
			string environmentPath = DbAction.GetQSRulesPath();
			
			string fileVersion = NetCommands.GetFileVersion(environmentPath);

			string registryVersion = RegistryValue.GetData("SOFTWARE\\Retail Realm\\RR RMS Utilities - Store", "QSRulesVersion");

			// Returns true when no version has been recorded yet or the DLL's file version has
			// changed since the last GenerateInteropAssembly call.
			if (registryVersion != fileVersion)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Get qsrules used to generate interop
		/// </summary>
		public static string GetQSRulesPath()
		{
		    //Get location of store
			string key = "AddIns";
			string value = RegistryValue.GetData("SOFTWARE\\Microsoft\\Retail Management System\\Store Operations\\Manager\\Path", key);
			// Strips the value's last key.Length + 1 characters. For example, "X:\Store\AddIns\"
			// (16 characters) loses 7 and becomes "X:\Store\", so the DLL name can be appended
			// directly.
			string storePath = value.Substring(0, value.Length - (key.Length + 1));
			
			//Generate location for QSRules
			storePath = storePath + "QSRules.dll";
			return storePath;
		}

		/// <summary>
		/// Get application path.
		/// </summary>
		/// <returns></returns>
		public static string GetApplicationPath()
		{
			Assembly thisExe = Assembly.GetExecutingAssembly();
			string applicationPath = Path.GetDirectoryName(thisExe.Location);
			// A trailing backslash is added so callers such as GetFilePath can append a file name
			// directly.
			if (!applicationPath.EndsWith("\\"))
				applicationPath += "\\";

			return applicationPath;
		}
	
	}
}
