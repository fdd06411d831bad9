/*
 * Loads and saves an application's connection settings and exception mode as a key/value file, and
 * shows a setup dialog for them. A per-user file under the application-data folder takes
 * precedence over a file of the same application name next to the executing assembly. Writes
 * always go to the per-user file. The password is stored encrypted and decrypted on read.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace MELDADEX.RMS.AddOn
{
	/// <summary>
	/// Summary description for RmsAppConfig.
	/// </summary>
	public class RmsAppConfig
	{
		/// <summary>
		/// PicturePath
		/// </summary>
		public string PicturePath;

		/// <summary>
		/// Database
		/// </summary>
		public MELDADEX.RMSPOP.Common.dbConnection Database = new RMSPOP.Common.dbConnection();

		/// <summary>
		/// Exception Mode
		/// </summary>
		public RMSPOP.Common.ExceptionModeEnum Exception;

	}

	/// <summary>
	/// Summary description for ConfigManagement.
	/// </summary>
	public class ConfigManagement
	{
		private ConfigManagement()
		{
		}

		private static string getAppConfigPath(string appName)
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			if (!System.IO.Directory.Exists(System.IO.Path.Combine(folder, "Retail Realm")))
			{
				// Creates the per-user folder on first use, so later writes to the returned path
				// have a directory to go into.
				folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Retail Realm")).FullName;
			}
			else
				folder = System.IO.Path.Combine(folder, "Retail Realm");
			// ".ini" is appended only when the name has no extension. For example, "Store" becomes
			// "Store.ini", while "Store.cfg" is kept as it is.
			string fileName = !System.IO.Path.HasExtension(appName) ? appName + ".ini" : appName;
			return System.IO.Path.Combine(folder, fileName);
		}

		/// <summary>
		/// ReadConfig
		/// </summary>
		public static RmsAppConfig ReadConfig(string appName)
		{
			string userConfigPath = getAppConfigPath(appName);
			string configPath = GetFilePath(appName);

			RmsAppConfig result = new RmsAppConfig();
			try
			{
				// A per-user file overrides the one beside the assembly, even when the per-user
				// file holds different keys.
				if (File.Exists(userConfigPath))
					configPath = userConfigPath;

				// Any failure from here on is swallowed, so callers get defaults or a partly
				// filled object instead of an exception.
				Hashtable config = RMSPOP.Common.ConfigFile.Read(configPath);

				result.Database.Server = Convert.ToString(config["DB_Server"]);
				result.Database.Database = Convert.ToString(config["DB_Name"]);
				result.Database.User = Convert.ToString(config["DB_User"]);
				result.Database.Password = RMSPOP.Common.CryptoManagement.Decrypt(Convert.ToString(config["DB_Password"]));
				// The stored integer is cast straight to the enum, so a missing key gives the
				// value 0.
				result.Exception = (RMSPOP.Common.ExceptionModeEnum)Convert.ToInt32(config["Exception"]);
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// WriteConfig
		/// </summary>
		public static bool WriteConfig(string appName, RmsAppConfig _config)
		{
			string path = getAppConfigPath(appName);
			Hashtable config = new Hashtable();
			config.Add("DB_Server", _config.Database.Server);
			config.Add("DB_Name", _config.Database.Database);
			config.Add("DB_User", _config.Database.User);
			config.Add("DB_Password", RMSPOP.Common.CryptoManagement.Encrypt(_config.Database.Password));
			// Stored as an integer so ReadConfig can convert it back with Convert.ToInt32.
			config.Add("Exception", (int)_config.Exception);
			RMSPOP.Common.ConfigFile.Write(path, config);

			return true;
		}

		/// <summary>
		/// ShowSetup
		/// </summary>
		public static bool ShowSetup(string appName)
		{
			bool load = false;
			bool result = false;

			try
			{
				SetupForm fSetup = new SetupForm();
				load = fSetup.LoadConfig(appName);
				if (load)
					result = (fSetup.ShowDialog() == DialogResult.OK);
				fSetup.Dispose();
			}
			catch (Exception ex)
			{
				AppConstants.ShowError(ex.Message);
			}

			return result;
		}

		/// <summary>
		/// GetFilePath
		/// </summary>
		public static string GetFilePath(string appName)
		{
			string applicationPath = DbAction.GetApplicationPath();
			// Unlike getAppConfigPath, this always appends ".ini", even when appName already has
			// an extension.
			string applicationConfigFilePath = applicationPath + appName + ".ini";
			return applicationConfigFilePath;
		}
	}


}
