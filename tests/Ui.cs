using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MELDADEX.RMS.AddOn.Tests
{
	/// <summary>
	/// Drives the library's dialogs as a user would: while a call runs, a timer answers every
	/// message box with Yes (or OK) and records its text, and hands each dialog that opens to the
	/// next step; a dialog with no step left is closed.
	/// </summary>
	static class Ui
	{
		public static List<string> Run(Action call, params Action<Form>[] steps)
		{
			List<string> messages = new List<string>();
			int next = 0;
			Form busy = null;
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate
				{
					Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
					Form box = open.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
					if (box != null)
					{
						messages.Add((string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
						box.DialogResult = DialogResult.Yes;
					}
					else if (open.Length > 0 && busy == null)
					{
						Form dialog = open.Last();
						busy = dialog;
						// Clicks run after the tick, so that the message boxes they open are answered.
						dialog.BeginInvoke((Action)delegate
						{
							if (next < steps.Length)
								steps[next++](dialog);
							else
								dialog.Close();
							busy = null;
						});
					}
				};
				timer.Start();
				call();
			}
			return messages;
		}

		public static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		public static void Click(Form form, string name)
		{
			Find<Button>(form, name).PerformClick();
		}
	}
}
