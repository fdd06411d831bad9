// Stand-in for the Infragistics editors (not the vendor's code): Windows Forms text and combo
// boxes with only the members that frmAdmin and SetupForm use.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win
{
	public enum DropDownStyle
	{
		DropDown,
		DropDownList
	}
}

namespace Infragistics.Win.UltraWinEditors
{
	public class UltraTextEditor : TextBox, ISupportInitialize
	{
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class UltraComboEditor : ComboBox, ISupportInitialize
	{
		public UltraComboEditor()
		{
			Items = new ValueListItems(base.Items);
		}

		public event EventHandler SelectionChanged;

		public new ValueListItems Items { get; private set; }

		public new Infragistics.Win.DropDownStyle DropDownStyle
		{
			get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? Infragistics.Win.DropDownStyle.DropDownList : Infragistics.Win.DropDownStyle.DropDown; }
			set { base.DropDownStyle = value == Infragistics.Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
		}

		// The data value of the selected item, or null when none is selected.
		public object Value
		{
			// Value can only be read here, unlike Infragistics, where setting it selects the item
			// with that data value.
			get { return SelectedItem == null ? null : ((ValueListItem)SelectedItem).DataValue; }
		}

		public void Clear()
		{
			Items.Clear();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class ValueListItem
	{
		public ValueListItem(object dataValue, string displayText)
		{
			DataValue = dataValue;
			DisplayText = displayText;
		}

		public object DataValue { get; private set; }

		public string DisplayText { get; private set; }

		public override string ToString()
		{
			return DisplayText;
		}
	}

	public class ValueListItems
	{
		private readonly ComboBox.ObjectCollection _items;

		internal ValueListItems(ComboBox.ObjectCollection items)
		{
			_items = items;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public ValueListItem Add(object dataValue, string displayText)
		{
			ValueListItem item = new ValueListItem(dataValue, displayText);
			_items.Add(item);
			return item;
		}

		public void Clear()
		{
			_items.Clear();
		}
	}
}
