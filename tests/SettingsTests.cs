/*
 * Exercises ConfigManagement and ExceptionMng through their effects on disk and in the Windows
 * event log. Settings go to per-application .ini files under ApplicationData\Retail Realm. When
 * that file is absent, the file at GetFilePath's path is read, and defaults are used when neither
 * exists. ExceptionMng.Mode is static state shared by every test, so tests that change it set it
 * back to None.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MELDADEX.RMS.AddOn;
using MELDADEX.RMSPOP.Common;
using Xunit;

namespace MELDADEX.RMS.AddOn.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// Builds the per-user settings path the tests inspect, so "RoundTrip" gives
		/// ApplicationData\Retail Realm\RoundTrip.ini.
		/// </summary>
		static string UserFile(string appName)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Retail Realm", appName + ".ini");
		}

		[Fact]
		public void WriteThenReadKeepsSettingsAndStoresThePasswordEncrypted()
		{
			RmsAppConfig config = new RmsAppConfig();
			config.Database.Server = "localhost,1433";
			config.Database.Database = "rms";
			config.Database.User = "rms";
			config.Database.Password = "secret=1";
			config.Exception = ExceptionModeEnum.File;
			ConfigManagement.WriteConfig("RoundTrip", config);

			string text = File.ReadAllText(UserFile("RoundTrip"));
			Assert.Contains("DB_Server=localhost,1433", text);
			// The password may not appear in plain text in the file, yet ReadConfig below must
			// return it unchanged, including its '='.
			Assert.DoesNotContain("secret", text);

			RmsAppConfig read = ConfigManagement.ReadConfig("RoundTrip");
			Assert.Equal("localhost,1433", read.Database.Server);
			Assert.Equal("rms", read.Database.Database);
			Assert.Equal("rms", read.Database.User);
			Assert.Equal("secret=1", read.Database.Password);
			Assert.Equal(ExceptionModeEnum.File, read.Exception);
		}

		[Fact]
		public void ReadFallsBackToTheAssemblyFolderFileThenToDefaults()
		{
			// Removing the user file forces ReadConfig onto the file at GetFilePath's path.
			File.Delete(UserFile("Fallback"));
			string path = ConfigManagement.GetFilePath("Fallback");
			File.WriteAllLines(path, new[] { "DB_Server=hq", "DB_Name=store", "DB_User=sa", "DB_Password=", "Exception=2" });
			try
			{
				RmsAppConfig read = ConfigManagement.ReadConfig("Fallback");
				Assert.Equal("hq", read.Database.Server);
				Assert.Equal("store", read.Database.Database);
				// An empty DB_Password value must read back as an empty string.
				Assert.Equal("", read.Database.Password);
				Assert.Equal(ExceptionModeEnum.EventLog, read.Exception);
			}
			finally
			{
				File.Delete(path);
			}

			// No file exists for "Missing", so every value comes from defaults.
			RmsAppConfig missing = ConfigManagement.ReadConfig("Missing");
			Assert.Null(missing.Database.Server);
			Assert.Equal(ExceptionModeEnum.None, missing.Exception);
		}

		[Fact]
		public void PublishWritesByMode()
		{
			string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Retail Realm", "Error.log");
			File.Delete(log);
			try
			{
				// Mode starts as None here, so this exception must leave no trace.
				ExceptionMng.Publish(new Exception("not published"));
				ExceptionMng.Mode = ExceptionModeEnum.File;
				ExceptionMng.Publish(new Exception("published to the file"));
				ExceptionMng.Mode = ExceptionModeEnum.EventLog;
				ExceptionMng.Publish(new Exception("published to the event log"));
			}
			finally
			{
				// Restored even on failure, so later tests start from None.
				ExceptionMng.Mode = ExceptionModeEnum.None;
			}
			string text = File.ReadAllText(log);
			Assert.Contains("published to the file", text);
			Assert.DoesNotContain("not published", text);
			Assert.DoesNotContain("event log", text);
			// The event-log message is looked for in the Application log, not in the file.
			Assert.Contains(new EventLog("Application").Entries.Cast<EventLogEntry>(), e => e.Message.Contains("published to the event log"));
		}
	}
}
