// Stand-in for the Infragistics tab control (not the vendor's code): a Windows Forms TabControl
// with only the members that frmAdmin uses. A tab shows its page; a disabled tab can't be chosen.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
	public class UltraTabPageControl : Panel
	{
	}

	public class UltraTabSharedControlsPage : UltraTabPageControl
	{
	}

	public class UltraTab
	{
		internal readonly TabPage Page = new TabPage();
		private UltraTabPageControl _tabPage;

		public UltraTab()
		{
		}

		public UltraTab(bool isDesignTimeDefault)
		{
		}

		public string Key;

		public string Text
		{
			get { return Page.Text; }
			set { Page.Text = value; }
		}

		public bool Enabled
		{
			get { return Page.Enabled; }
			set { Page.Enabled = value; }
		}

		public UltraTabPageControl TabPage
		{
			get { return _tabPage; }
			set
			{
				_tabPage = value;
				value.Dock = DockStyle.Fill;
				Page.Controls.Add(value);
			}
		}
	}

	public class UltraTabsCollection
	{
		private readonly UltraTabControl _owner;
		private readonly List<UltraTab> _tabs = new List<UltraTab>();

		internal UltraTabsCollection(UltraTabControl owner)
		{
			_owner = owner;
		}

		public void AddRange(UltraTab[] tabs)
		{
			foreach (UltraTab tab in tabs)
			{
				_tabs.Add(tab);
				_owner.TabPages.Add(tab.Page);
			}
		}

		public UltraTab this[string key]
		{
			get { return _tabs.Find(t => t.Key == key); }
		}

		internal UltraTab this[TabPage page]
		{
			get { return _tabs.Find(t => t.Page == page); }
		}
	}

	public class UltraTabControl : TabControl, ISupportInitialize
	{
		public UltraTabControl()
		{
			Tabs = new UltraTabsCollection(this);
		}

		public UltraTabsCollection Tabs { get; private set; }

		/// <summary>
		/// The shared page is only kept here and is never added to any tab, unlike Infragistics,
		/// which shows its controls on every tab.
		/// </summary>
		public UltraTabSharedControlsPage SharedControlsPage { get; set; }

		public new UltraTab SelectedTab
		{
			get { return Tabs[base.SelectedTab]; }
			set { base.SelectedTab = value.Page; }
		}

		protected override void OnSelecting(TabControlCancelEventArgs e)
		{
			if (e.TabPage != null && !e.TabPage.Enabled)
				e.Cancel = true;
			base.OnSelecting(e);
		}

		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new PageCollection(this);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		// Pages reach the control through their tabs; pages added directly are kept by the tabs.
		private class PageCollection : TabControl.ControlCollection
		{
			public PageCollection(TabControl owner) : base(owner)
			{
			}

			public override void Add(Control value)
			{
				if (value is TabPage)
					base.Add(value);
			}
		}
	}
}
