using System;
using System.Diagnostics;
using System.IO;

namespace MELDADEX.RMSPOP.Common
{
	/// <summary>
	/// Where errors are published. The number is stored under "Exception" in the settings file.
	/// </summary>
	public enum ExceptionModeEnum
	{
		None = 0,
		File = 1,
		EventLog = 2
	}

	/// <summary>
	/// Publishes errors by the settings' exception mode.
	/// </summary>
	public class ExceptionMng
	{
		private const string _SOURCE = "RR AddOn";

		public static ExceptionModeEnum Mode = ExceptionModeEnum.None;

		private ExceptionMng()
		{
		}

		public static void Publish(Exception ex)
		{
			switch (Mode)
			{
				case ExceptionModeEnum.File:
					// The log file lies in the per-user settings folder.
					string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Retail Realm");
					Directory.CreateDirectory(folder);
					File.AppendAllText(Path.Combine(folder, "Error.log"), string.Format("{0:u} {1}{2}", DateTime.Now, ex, Environment.NewLine));
					break;
				case ExceptionModeEnum.EventLog:
					EventLog.WriteEntry(_SOURCE, ex.ToString(), EventLogEntryType.Error);
					break;
			}
		}
	}
}
