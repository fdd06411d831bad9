/*
 * Command-line entry of an add-on: the first argument picks the settings dialog, the database
 * admin dialog or a database check. Each works on the AppDb built below and on a session for the
 * database named in the add-on's settings. Errors thrown by the chosen action are shown in an
 * error box.
 */
using System;
using System.Windows.Forms;
using MELDADEX.APP.Common.Helper;
using MELDADEX.RMS.AddOn;
using MELDADEX.RMSPOP.Common;

namespace Example
{
	/// <summary>
	/// An add-on's part: its database (one table of its own) and the library's dialogs.
	/// Usage: Example setup | admin | check
	/// </summary>
	static class Program
	{
		const string AppName = "Example";

		static AppDb CreateAppDb()
		{
			// Version 1.1. By AppDb.GetActionList, a database at 0 is offered Install, one at 1.0
			// is offered Upgrade and Remove, and one at 1.1 is offered Fix and Remove.
			return new AppDb(1001, AppName, 1.1,
				new AppDb.AppDbAction(DbActionEnum.Install, 1.0, "CREATE TABLE RR_Example (\n\tID int NOT NULL PRIMARY KEY,\n\tName nvarchar(50) NULL\n)\nGO\n"),
				new AppDb.AppDbAction(DbActionEnum.Upgrade, 1.1, "-- 1.1 adds a note\nALTER TABLE RR_Example ADD Note nvarchar(100) NULL\nGO\n"),
				new AppDb.AppDbAction(DbActionEnum.Fix, 1.1, "UPDATE RR_Example SET Note = '' WHERE Note IS NULL\nGO\n"),
				new AppDb.AppDbAction(DbActionEnum.Remove, 0, "DROP TABLE RR_Example\nGO\n"));
		}

		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			string word = args.Length > 0 ? args[0] : "";
			AppDb app = CreateAppDb();
			SessionRMS session = new SessionRMS(ConfigManagement.ReadConfig(AppName).Database);
			try
			{
				switch (word)
				{
					case "setup":
						ConfigManagement.ShowSetup(AppName);
						break;
					case "admin":
						DbManagement.ShowAdmin(session, AppName, app);
						break;
					case "check":
						MELDADEX.RMSPOP.DB.DataAccess.InitSession(session);
						DbManagement.Check(session, false, app);
						break;
					default:
						Console.Error.WriteLine("Usage: Example setup | admin | check");
						break;
				}
			}
			catch (Exception ex)
			{
				AppConstants.ShowError(ex.Message);
			}
		}
	}
}
