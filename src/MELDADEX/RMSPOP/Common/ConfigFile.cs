/*
 * Reads and writes settings files of key=value lines through a Hashtable. Keys are trimmed, a
 * later duplicate key wins, and lines with no '=' or nothing before it are skipped.
 */
using System;
using System.Collections;
using System.IO;

namespace MELDADEX.RMSPOP.Common
{
	/// <summary>
	/// A settings file of key=value lines.
	/// </summary>
	public class ConfigFile
	{
		private ConfigFile()
		{
		}

		public static Hashtable Read(string path)
		{
			Hashtable config = new Hashtable();
			foreach (string line in File.ReadAllLines(path))
			{
				int i = line.IndexOf('=');
				if (i > 0)
					config[line.Substring(0, i).Trim()] = line.Substring(i + 1);
			}
			return config;
		}

		public static void Write(string path, Hashtable config)
		{
			using (StreamWriter writer = new StreamWriter(path, false))
			{
				// Hashtable order is undefined.
				foreach (DictionaryEntry entry in config)
					writer.WriteLine("{0}={1}", entry.Key, entry.Value);
			}
		}
	}
}
