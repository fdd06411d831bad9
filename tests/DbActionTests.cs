/*
 * Tests DbAction: running an application's install, fix, remove and delete actions, rolling a
 * failed action back as a whole, splitting a script into batches at GO lines, and creating the
 * configuration tables. Data makes a new DataAccess on each call. Version reads the stored version
 * into the AppDb and returns it.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using MELDADEX.APP.Common.Helper;
using MELDADEX.RMSPOP.Common;
using Xunit;

namespace MELDADEX.RMS.AddOn.Tests
{
	public class DbActionTests
	{
		static DataAccess Data()
		{
			return new DataAccess(Db.Connection().ToString());
		}

		static double Version(AppDb app)
		{
			Data().GetCurrentDbVersion(app);
			return app.DbVersion;
		}

		[Fact]
		public void ExecuteInstallsFixesRemovesAndDeletes()
		{
			Db.Reset();
			AppDb app = Db.App();

			DbAction.Execute(app, app.GetAction(DbActionEnum.Install), Data());
			Assert.Equal(1.1, Version(app));
			DbAction.Execute(app, app.GetAction(DbActionEnum.Fix), Data());
			// The Fix script inserts exactly one row into the table that Install created.
			Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM RR_Test"));

			// Remove drops the add-on's table but keeps the application's version row, now set to
			// "0".
			DbAction.Execute(app, app.GetAction(DbActionEnum.Remove), Data());
			Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'RR_Test'"));
			Assert.Equal("0", Db.Scalar("SELECT Text FROM RR_Application WHERE AppID = 42 AND ID = 1"));

			DbAction.Execute(app, app.GetAction(DbActionEnum.Install), Data());
			// Delete, unlike Remove, leaves no RR_Application rows for the application.
			DbAction.Execute(app, app.GetAction(DbActionEnum.Delete), Data());
			Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM RR_Application WHERE AppID = 42"));
		}

		/// <summary>
		/// An application whose install script fails in its second batch, with a
		/// BeforeProcessScript override that writes a row in the same transaction.
		/// </summary>
		class FailingApp : AppDb
		{
			public FailingApp() : base(43, "Failing", 2.0, new AppDbAction(DbActionEnum.Install, 2.0,
				"INSERT INTO RR_Test (ID) VALUES (1)\nGO\nINSERT INTO NoSuchTable VALUES (1)\nGO\n"))
			{
			}

			public override void BeforeProcessScript(AppDbAction action, SqlTransaction tran)
			{
				SqlHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, "INSERT INTO RR_Application (AppID, ID, Text) VALUES (43, 9, 'before')");
			}
		}

		[Fact]
		public void AFailingScriptUndoesTheBeforeStepTheScriptAndTheVersion()
		{
			Db.Reset();
			Db.Scalar("CREATE TABLE RR_Test (ID int NOT NULL)");
			AppDb app = new FailingApp();
			Assert.ThrowsAny<SqlException>(() => DbAction.Execute(app, app.GetAction(DbActionEnum.Install), Data()));
			// The whole action is rolled back: the row from BeforeProcessScript, the row from the
			// first batch and the version are all gone.
			Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM RR_Application"));
			Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM RR_Test"));
			Assert.Equal(0.0, Version(app));
		}

		[Fact]
		public void ExecuteScriptRunsBatchesBetweenGoLinesAndSkipsComments()
		{
			Db.Reset();
			// The lowercase "go" also ends a batch, and the empty batch between two GO lines is
			// skipped. The comment lines are skipped, including the commented-out insert of 2. The
			// last batch runs without a closing GO, so the rows are 1 and 3, which sum to 4.
			string script = "-- a comment that is no SQL\nCREATE TABLE RR_Test (\n\tID int NOT NULL\n)\ngo\n\nGO\nINSERT INTO RR_Test (ID) VALUES (1)\n-- INSERT INTO RR_Test (ID) VALUES (2)\nGO\nINSERT INTO RR_Test (ID) VALUES (3)";
			using (SqlConnection cn = new SqlConnection(Db.Connection().ToString()))
			{
				cn.Open();
				using (SqlTransaction tran = cn.BeginTransaction())
				{
					DbAction.ExecuteScript(new MemoryStream(Encoding.UTF8.GetBytes(script)), tran);
					tran.Commit();
				}
			}
			Assert.Equal(4.0, Db.Scalar("SELECT SUM(ID) FROM RR_Test"));
		}

		[Fact]
		public void CreateConfigTablesRunTheEmbeddedScripts()
		{
			Db.Reset();
			DbAction.CreateConfigTableforUtility(Db.Connection().ToString());
			DbAction.CreateConfigTableforUtilityBB(Db.Connection().ToString());
			// TableExists also accepts a connection string in place of an open connection.
			Assert.True(RMSPOP.DB.DataAccess.TableExists(Db.Connection().ToString(), "RR_Application"));
			Assert.True(RMSPOP.DB.DataAccess.TableExists(Db.Connection().ToString(), "RROPT_Configuration"));
		}
	}
}
