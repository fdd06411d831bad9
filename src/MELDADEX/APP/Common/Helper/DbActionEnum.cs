namespace MELDADEX.APP.Common.Helper
{
	/// <summary>
	/// The actions an add-on's database scripts can perform.
	/// </summary>
	public enum DbActionEnum
	{
		None,
		Install,
		Remove,
		Upgrade,
		Fix,
		Truncate,
		Index,
		Script,
		Delete
	}
}
