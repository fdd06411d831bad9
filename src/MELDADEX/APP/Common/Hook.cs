using MELDADEX.RMS.AddOn;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// One add-in hook. A new Hook is the empty slot: its texts are empty.
	/// </summary>
	public class Hook
	{
		public string Caption = "";
		public string Description = "";
		public string ObjectName = "";
		public enHookType HookType;
		public string Parameter = "";
	}
}
