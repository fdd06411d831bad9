/*
 * Drives the WinForms dialogs through Ui.Run, which takes the call that opens them and callbacks
 * that act on the shown form in turn, and returns the messages that were shown. Seen reduces the
 * admin dialog to one string: the tab key, whether the application combo is enabled, the offered
 * actions and the two version texts. Each step can then be compared as a whole. The tests cover
 * the admin dialog opened on a session and from saved settings, the version check, the connection
 * messages, and the setup dialog saving or cancelling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using MELDADEX.APP.Common.Helper;
using MELDADEX.APP.Resources;
using MELDADEX.RMSPOP.Common;
using Xunit;

namespace MELDADEX.RMS.AddOn.Tests
{
	public class DialogTests
	{
		// The admin dialog as a user sees it: tab; application choice enabled; actions; versions.
		static string Seen(Form f)
		{
			ComboBox actions = Ui.Find<UltraComboEditor>(f, "cmbAction");
			return string.Join(";", Ui.Find<UltraTabControl>(f, "ultraTab").SelectedTab.Key,
				Ui.Find<UltraComboEditor>(f, "cmbApp").Enabled,
				string.Join("|", actions.Items.Cast<object>()),
				Ui.Find<UltraTextEditor>(f, "txtDbVesion").Text,
				Ui.Find<UltraTextEditor>(f, "txtAppVesion").Text);
		}

		static void SetPassword(Form f, string password)
		{
			Ui.Find<UltraTextEditor>(f, "txtPassword").Text = password;
		}

		/// <summary>
		/// Versions are shown with the "f" format of the current culture, so the expected text is
		/// built the same way.
		/// </summary>
		static readonly string V = 1.1.ToString("f");

		[Fact]
		public void AdminOnAnOpenSessionInstallsThenAsksBeforeFixing()
		{
			Db.Reset();
			List<string> seen = new List<string>();
			bool executed = false;
			List<string> messages = Ui.Run(() => executed = DbManagement.ShowAdmin(new SessionRMS(Db.Connection()), Db.App()),
				f => { seen.Add(Seen(f)); Ui.Click(f, "cmdRun"); },
				f => { seen.Add(Seen(f)); Ui.Click(f, "cmdRun"); });

			// On an empty database the first form offers only Install and shows no database
			// version. After the run it shows 1.1 and offers Fix and Remove. Fix asks MSG_ASK_SURE
			// before it reports success, and leaves one row in RR_Test.
			Assert.Equal(new[] { "db;False;Install;;" + V, "db;False;Fix|Remove|;" + V + ";" + V }, seen);
			Assert.Equal(new[] { AppResource.MSG_OPERATION_OK, AppResource.MSG_ASK_SURE, AppResource.MSG_OPERATION_OK }, messages);
			Assert.True(executed);
			Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM RR_Test"));
		}

		[Fact]
		public void AdminFromSettingsTestsConnectsAndGoesBack()
		{
			Db.Reset();
			RmsAppConfig config = new RmsAppConfig();
			config.Database = Db.Connection();
			config.Exception = ExceptionModeEnum.File;
			ConfigManagement.WriteConfig("DialogTest", config);
			// The error log is deleted first so that the final check reads only what this test
			// wrote, with exceptions set to go to a file.
			string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Retail Realm", "Error.log");
			File.Delete(log);
			List<string> seen = new List<string>();
			List<string> messages;
			try
			{
				// The session has an empty connection, so the dialog opens on the "cn" tab filled
				// from the saved "DialogTest" settings. Testing gives MSG_DATA_ACCESS. A wrong
				// password keeps the dialog on "cn" with "Couldn't access RMS Database.". The
				// right password moves it to "db", and a further cmdNav goes back to "cn".
				messages = Ui.Run(() => DbManagement.ShowAdmin(new SessionRMS(new dbConnection()), "DialogTest", Db.App()),
					f => { seen.Add(Ui.Find<UltraTabControl>(f, "ultraTab").SelectedTab.Key + ";" + Ui.Find<UltraTextEditor>(f, "txtServer").Text); Ui.Click(f, "cmdTest"); },
					f => { SetPassword(f, "wrong"); Ui.Click(f, "cmdNav"); seen.Add(Ui.Find<UltraTabControl>(f, "ultraTab").SelectedTab.Key); },
					f => { SetPassword(f, config.Database.Password); Ui.Click(f, "cmdNav"); seen.Add(Seen(f)); },
					f => { Ui.Click(f, "cmdNav"); seen.Add(Ui.Find<UltraTabControl>(f, "ultraTab").SelectedTab.Key); });
			}
			finally
			{
				// ExceptionMng.Mode is static, so it is reset even when the run fails, to keep
				// file logging out of later tests.
				ExceptionMng.Mode = ExceptionModeEnum.None;
			}

			Assert.Equal(new[] { "cn;" + config.Database.Server, "cn", "db;False;Install;;" + V, "cn" }, seen);
			Assert.Equal(new[] { AppResource.MSG_DATA_ACCESS, "Couldn't access RMS Database." }, messages);
			Assert.Contains("Couldn't access RMS Database.", File.ReadAllText(log));
		}

		[Fact]
		public void CheckShowsTheMismatchOpensTheAddOnAndChecksAgain()
		{
			Db.Reset();
			SessionRMS session = new SessionRMS(Db.Connection());
			List<string> seen = new List<string>();
			// Nothing installed: no message, the dialog on Install; closed unchanged, the second check throws.
			Exception ex = Assert.ThrowsAny<Exception>(() => Ui.Run(() => DbManagement.Check(session, false, Db.App()), f => seen.Add(Seen(f))));
			// The stored version is written without trailing decimals: 0 here, 1 below.
			Assert.Equal("Test Database has to be version 1.1 not 0.", ex.Message);

			AppDb app = Db.App();
			DbAction.Execute(app, app.GetAction(DbActionEnum.Install), new DataAccess(session.ConnectionString));
			// Setting the stored version to 1 makes the check show the mismatch first, then the
			// dialog offers Upgrade and Remove and asks before running.
			Db.Scalar("UPDATE RR_Application SET Text = '1' WHERE ID = 1");
			List<string> messages = Ui.Run(() => DbManagement.Check(session, false, app),
				f => { seen.Add(Seen(f)); Ui.Click(f, "cmdRun"); });

			Assert.Equal(new[] { "db;False;Install;;" + V, "db;False;Upgrade|Remove|;" + 1.0.ToString("f") + ";" + V }, seen);
			Assert.Equal(new[] { "Test Database has to be version 1.1 not 1.", AppResource.MSG_ASK_SURE, AppResource.MSG_OPERATION_OK }, messages);
		}

		[Fact]
		public void ConnectionTestMessages()
		{
			Db.Reset();
			dbConnection wrong = Db.Connection();
			wrong.Password = "wrong";
			// Both flags start opposite to the values the asserts expect, so the asserts prove
			// that the calls assigned them.
			bool missing = false, present = true;
			List<string> messages = Ui.Run(() =>
			{
				DbManagement.TestConnection(Db.Connection());
				DbManagement.TestConnection(wrong);
				DbManagement.TestHQConnection(Db.Connection());
				missing = DbManagement.CheckTableExistAtHQ(Db.Connection());
				Db.Scalar("CREATE TABLE HQConfiguration (ID int NULL)");
				DbAction.CreateConfigTableforUtilityBB(Db.Connection().ToString());
				DbManagement.TestHQConnection(Db.Connection());
				present = DbManagement.CheckTableExistAtHQ(Db.Connection());
			});

			Assert.True(missing);
			Assert.False(present);
			// Six calls give five messages: access succeeds, then access is denied for the wrong
			// password, then MSG_HQ_DB_ALLOWED, MSG_INSTALL_TABLE_ATHQ and MSG_DATA_ACCESS as
			// HQConfiguration and the configuration table are added.
			Assert.Equal(5, messages.Count);
			Assert.Equal(AppResource.MSG_DATA_ACCESS, messages[0]);
			Assert.Contains("Access denied", messages[1]);
			Assert.Equal(new[] { AppResource.MSG_HQ_DB_ALLOWED, AppResource.MSG_INSTALL_TABLE_ATHQ, AppResource.MSG_DATA_ACCESS }, messages.Skip(2));
		}

		[Fact]
		public void SetupShowsSavesOnOkAndKeepsTheFileOnCancel()
		{
			RmsAppConfig config = new RmsAppConfig();
			config.Database = Db.Connection();
			config.Exception = ExceptionModeEnum.EventLog;
			ConfigManagement.WriteConfig("SetupTest", config);
			string seen = null;
			bool ok = false;
			Ui.Run(() => ok = ConfigManagement.ShowSetup("SetupTest"), f =>
			{
				// The setup form is filled from the saved file, and the exception mode is shown by
				// its Repository.EventLog name.
				seen = string.Join(";", new[] { "txtServer", "txtUser", "txtPassword", "txtDatabase" }.Select(n => Ui.Find<UltraTextEditor>(f, n).Text)) + ";" + Ui.Find<UltraComboEditor>(f, "cmbException").Text;
				Ui.Find<UltraTextEditor>(f, "txtServer").Text = "hq,1433";
				Ui.Click(f, "cmdOK");
			});
			Assert.True(ok);
			dbConnection cn = config.Database;
			Assert.Equal(string.Join(";", cn.Server, cn.User, cn.Password, cn.Database, Repository.EventLog), seen);
			Assert.Equal("hq,1433", ConfigManagement.ReadConfig("SetupTest").Database.Server);

			// Cancel leaves the file as OK last saved it, and the password survives the earlier
			// save and read.
			Ui.Run(() => ok = ConfigManagement.ShowSetup("SetupTest"), f =>
			{
				Ui.Find<UltraTextEditor>(f, "txtServer").Text = "other";
				Ui.Click(f, "cmdCancel");
			});
			Assert.False(ok);
			RmsAppConfig read = ConfigManagement.ReadConfig("SetupTest");
			Assert.Equal("hq,1433", read.Database.Server);
			Assert.Equal(cn.Password, read.Database.Password);
		}
	}
}
