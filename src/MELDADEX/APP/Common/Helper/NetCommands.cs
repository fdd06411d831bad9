/*
 * Small process helpers: one reads a file's version text, and the other turns a type library into
 * an interop assembly by running tlbimp.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace MELDADEX.APP.Common.Helper
{
	public class NetCommands
	{
		private NetCommands()
		{
		}

		public static string GetFileVersion(string path)
		{
			return FileVersionInfo.GetVersionInfo(path).FileVersion;
		}

		/// <summary>
		/// Runs the type library importer (tlbimp) on the type library into the application folder.
		/// </summary>
		public static void GenerateInterop(string typeLibraryPath, string interopFileName)
		{
			// The output lands beside the running assembly, not in the current directory.
			string output = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), interopFileName);
			ProcessStartInfo info = new ProcessStartInfo("tlbimp", string.Format("\"{0}\" /out:\"{1}\"", typeLibraryPath, output));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process process = Process.Start(info))
			{
				// Both outputs are read to the end before waiting, and their joined text becomes
				// the exception message when tlbimp exits with a non-zero code.
				string message = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new Exception(message);
			}
		}
	}
}
