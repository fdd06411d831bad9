using System;
using System.Collections;
using System.IO;
using System.Text;
using MELDADEX.APP.Common.Helper;

namespace MELDADEX.RMSPOP.Common
{
	/// <summary>
	/// An add-on's database: its id, name and version, the version found in the database, and the
	/// actions (scripts) it brings.
	/// </summary>
	public class AppDb
	{
		public int AppID;
		public string AppName;
		public double AppVersion;
		public double DbVersion;
		public StoreType DbType;

		private readonly AppDbAction[] _actions;

		public AppDb(int appID, string appName, double appVersion, params AppDbAction[] actions)
		{
			AppID = appID;
			AppName = appName;
			AppVersion = appVersion;
			_actions = actions;
		}

		/// <summary>
		/// The actions that fit the version found in the database, among those the add-on brings.
		/// </summary>
		public ArrayList GetActionList()
		{
			ArrayList list = new ArrayList();
			bool installed = DbVersion != 0.0;
			bool current = installed && DbVersion == AppVersion;
			addIf(list, DbActionEnum.Install, !installed);
			addIf(list, DbActionEnum.Upgrade, installed && DbVersion < AppVersion);
			addIf(list, DbActionEnum.Fix, current);
			addIf(list, DbActionEnum.Truncate, current);
			addIf(list, DbActionEnum.Index, current);
			addIf(list, DbActionEnum.Script, current);
			addIf(list, DbActionEnum.Remove, installed);
			addIf(list, DbActionEnum.Delete, installed);
			return list;
		}

		private void addIf(ArrayList list, DbActionEnum action, bool offered)
		{
			if (offered && GetAction(action).Action != DbActionEnum.None)
				list.Add(action);
		}

		/// <summary>
		/// The add-on's action, or one whose Action is None when the add-on has no such action.
		/// </summary>
		public AppDbAction GetAction(DbActionEnum action)
		{
			foreach (AppDbAction item in _actions)
			{
				if (item.Action == action)
					return item;
			}
			return new AppDbAction(DbActionEnum.None, DbVersion, "");
		}

		/// <summary>
		/// Runs in the action's transaction before its script.
		/// </summary>
		public virtual void BeforeProcessScript(AppDbAction action, System.Data.SqlClient.SqlTransaction tran)
		{
		}

		/// <summary>
		/// Runs in the action's transaction after its script.
		/// </summary>
		public virtual void AfterProcessScript(AppDbAction action, System.Data.SqlClient.SqlTransaction tran)
		{
		}

		/// <summary>
		/// One action: its script, and the version the database holds after it.
		/// </summary>
		public class AppDbAction
		{
			public DbActionEnum Action;
			public double DbVersion;
			private readonly string _script;

			public AppDbAction(DbActionEnum action, double dbVersion, string script)
			{
				Action = action;
				DbVersion = dbVersion;
				_script = script;
			}

			/// <summary>
			/// The script, as a new stream on each read.
			/// </summary>
			public Stream Command
			{
				get { return new MemoryStream(Encoding.UTF8.GetBytes(_script)); }
			}
		}
	}
}
