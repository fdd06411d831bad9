using System;
using System.Windows.Forms;

namespace MELDADEX.RMSPOP.Common
{
	/// <summary>
	/// Kind of store database: a single store, or headquarters.
	/// </summary>
	public enum StoreType
	{
		Store,
		HQ
	}

	/// <summary>
	/// The store the session works on. DataAccess.InitSession sets its Type.
	/// </summary>
	public class Store
	{
		public StoreType Type;
	}

	/// <summary>
	/// Translates interface texts into the session's language. English keeps every text as it is.
	/// </summary>
	public class Translator
	{
		public string TranslateString(string text)
		{
			return text;
		}

		public void TranslateForm(Form form)
		{
			translateControl(form);
		}

		private void translateControl(Control control)
		{
			control.Text = TranslateString(control.Text);
			foreach (Control child in control.Controls)
				translateControl(child);
		}
	}

	/// <summary>
	/// An open session on a store database.
	/// </summary>
	public class SessionRMS
	{
		private readonly dbConnection _connectionParam;
		private readonly Store _store = new Store();
		private readonly Translator _translate = new Translator();

		public SessionRMS(dbConnection cn)
		{
			_connectionParam = cn;
		}

		public dbConnection ConnectionParam
		{
			get { return _connectionParam; }
		}

		public string ConnectionString
		{
			get { return _connectionParam.ToString(); }
		}

		public Store Store
		{
			get { return _store; }
		}

		public Translator Translate
		{
			get { return _translate; }
		}
	}
}
