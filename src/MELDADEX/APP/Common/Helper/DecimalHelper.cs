using System;
using System.Globalization;

namespace MELDADEX.APP.Common.Helper
{
	public class DecimalHelper
	{
		private DecimalHelper()
		{
		}

		/// <summary>
		/// The number as SQL text, with a dot whatever the machine culture.
		/// </summary>
		public static string TOSQLString(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
