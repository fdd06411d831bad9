/*
 * Exercises DataAccess and RMSPOP.DB.DataAccess against the test database. The tests cover storing
 * the version and serial key as rows of RR_Application, deleting an application's rows, testing
 * connections, and taking the store type from whether HQConfiguration exists. A last test checks
 * that a silent DbManagement.Check passes on matching versions and throws on a mismatch. Each test
 * starts with Db.Reset so tables left by other tests do not change the outcome.
 */
using System;
using System.Data.SqlClient;
using MELDADEX.RMSPOP.Common;
using Xunit;

namespace MELDADEX.RMS.AddOn.Tests
{
	public class DataAccessTests
	{
		[Fact]
		public void VersionsAndSerialKeyAreRowsOfTheApplication()
		{
			Db.Reset();
			// The configuration table has to exist before versions and keys can be written into
			// it.
			DbAction.CreateConfigTableforUtility(Db.Connection().ToString());
			DataAccess data = new DataAccess(Db.Connection().ToString());
			AppDb app = Db.App();
			using (SqlConnection cn = new SqlConnection(data.connectionString))
			{
				cn.Open();
				using (SqlTransaction tran = cn.BeginTransaction())
				{
					data.SetCurrentDbVersion(app, 1.25, tran);
					// SetSerialKey returns the key it stored, and a second call replaces the first
					// key, as the later read of "K-2" shows.
					Assert.Equal("K-1", data.SetSerialKey(app.AppID, "K-1", tran));
					Assert.Equal("K-2", data.SetSerialKey(app.AppID, "K-2", tran));
					tran.Commit();
				}
			}
			// GetCurrentDbVersion fills app.DbVersion instead of returning the version.
			data.GetCurrentDbVersion(app);
			Assert.Equal(1.25, app.DbVersion);
			Assert.Equal("K-2", data.GetSerialKey(app.AppID));

			// The version is kept as text, and a comma as the decimal separator ("1,5") still
			// reads back as 1.5.
			Db.Scalar("UPDATE RR_Application SET Text = '1,5' WHERE ID = 1");
			data.GetCurrentDbVersion(app);
			Assert.Equal(1.5, app.DbVersion);

			using (SqlConnection cn = new SqlConnection(data.connectionString))
			{
				cn.Open();
				using (SqlTransaction tran = cn.BeginTransaction())
				{
					data.DeleteApplication(app, tran);
					tran.Commit();
				}
			}
			// Once the rows are deleted, the version reads back as 0 and the serial key as an
			// empty string.
			data.GetCurrentDbVersion(app);
			Assert.Equal(0.0, app.DbVersion);
			Assert.Equal("", data.GetSerialKey(app.AppID));
		}

		[Fact]
		public void ConnectionTestsAndTheStoreType()
		{
			Db.Reset();
			dbConnection cn = Db.Connection();
			Assert.True(RMSPOP.DB.DataAccess.TestConnection(cn));
			SessionRMS session = new SessionRMS(cn);
			RMSPOP.DB.DataAccess.InitSession(session);
			Assert.Equal(StoreType.Store, session.Store.Type);

			// Once HQConfiguration exists, the next InitSession reports the store as HQ.
			Db.Scalar("CREATE TABLE HQConfiguration (ID int NULL)");
			using (SqlConnection open = new SqlConnection(cn.ToString()))
			{
				open.Open();
				Assert.True(RMSPOP.DB.DataAccess.TableExists(open, "HQConfiguration"));
				Assert.False(RMSPOP.DB.DataAccess.TableExists(open, "RR_Application"));
			}
			RMSPOP.DB.DataAccess.InitSession(session);
			Assert.Equal(StoreType.HQ, session.Store.Type);

			// TestConnection reports a failed login as false, while TestConnectionRaw lets the
			// SqlException through.
			cn.Password = "wrong";
			Assert.False(RMSPOP.DB.DataAccess.TestConnection(cn));
			Assert.ThrowsAny<SqlException>(() => RMSPOP.DB.DataAccess.TestConnectionRaw(cn));
		}

		[Fact]
		public void SilentCheckPassesOnMatchingVersionsAndThrowsOtherwise()
		{
			Db.Reset();
			AppDb app = Db.App();
			DataAccess data = new DataAccess(Db.Connection().ToString());
			// Install stores version 1.1, which matches the application, so the silent check that
			// follows passes.
			DbAction.Execute(app, app.GetAction(APP.Common.Helper.DbActionEnum.Install), data);
			SessionRMS session = new SessionRMS(Db.Connection());
			DbManagement.Check(session, true, app);

			AppDb newer = new AppDb(42, "Test", 1.2);
			// When a second AppDb is passed, its version 1.2 is the one required, and the message
			// names it together with the stored 1.1.
			Exception ex = Assert.ThrowsAny<Exception>(() => DbManagement.Check(session, true, app, newer));
			Assert.Equal("Test Database has to be version 1.2 not 1.1.", ex.Message);
		}
	}
}
