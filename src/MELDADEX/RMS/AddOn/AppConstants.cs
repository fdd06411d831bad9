/*
 * Shows a message in a modal error box titled with the application's product name.
 */
using System;
using System.Windows.Forms;

namespace MELDADEX.RMS.AddOn
{
	public class AppConstants
	{
		private AppConstants()
		{
		}

		public static void ShowError(string message)
		{
			MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
