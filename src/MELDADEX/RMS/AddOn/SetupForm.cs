/*
 * Settings dialog for one add-on. LoadConfig fills the fields from the add-on's settings and
 * remembers its name, and OK writes a new config built from the fields back under that name, so
 * LoadConfig must run before the dialog is shown. Cancel closes without writing.
 */
using System;
using System.Windows.Forms;
using MELDADEX.RMSPOP.Common;

namespace MELDADEX.RMS.AddOn
{
	/// <summary>
	/// Setup dialog: edits an add-on's settings file (connection and exception mode).
	/// </summary>
	public class SetupForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblServer;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtServer;
		private System.Windows.Forms.Label lblUser;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtUser;
		private System.Windows.Forms.Label lblPassword;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtPassword;
		private System.Windows.Forms.Label lblDatabase;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtDatabase;
		private System.Windows.Forms.Label lblException;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cmbException;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		private string _appName;

		public SetupForm()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblServer = new System.Windows.Forms.Label();
			this.txtServer = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblUser = new System.Windows.Forms.Label();
			this.txtUser = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblDatabase = new System.Windows.Forms.Label();
			this.txtDatabase = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblException = new System.Windows.Forms.Label();
			this.cmbException = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.txtServer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUser)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDatabase)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbException)).BeginInit();
			this.SuspendLayout();
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(8, 12);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(96, 20);
			this.lblServer.Text = "Server name:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(112, 12);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(156, 21);
			this.txtServer.TabIndex = 0;
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(8, 40);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(96, 20);
			this.lblUser.Text = "User name:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(112, 40);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(156, 21);
			this.txtUser.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 68);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(96, 20);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(112, 68);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(156, 21);
			this.txtPassword.TabIndex = 2;
			// 
			// lblDatabase
			// 
			this.lblDatabase.Location = new System.Drawing.Point(8, 96);
			this.lblDatabase.Name = "lblDatabase";
			this.lblDatabase.Size = new System.Drawing.Size(96, 20);
			this.lblDatabase.Text = "Database:";
			// 
			// txtDatabase
			// 
			this.txtDatabase.Location = new System.Drawing.Point(112, 96);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new System.Drawing.Size(156, 21);
			this.txtDatabase.TabIndex = 3;
			// 
			// lblException
			// 
			this.lblException.Location = new System.Drawing.Point(8, 124);
			this.lblException.Name = "lblException";
			this.lblException.Size = new System.Drawing.Size(96, 20);
			this.lblException.Text = "Exceptions:";
			// 
			// cmbException
			// 
			this.cmbException.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cmbException.Location = new System.Drawing.Point(112, 124);
			this.cmbException.Name = "cmbException";
			this.cmbException.Size = new System.Drawing.Size(156, 21);
			this.cmbException.TabIndex = 4;
			this.cmbException.Items.Add(ExceptionModeEnum.None, Repository.None);
			this.cmbException.Items.Add(ExceptionModeEnum.File, Repository.File);
			this.cmbException.Items.Add(ExceptionModeEnum.EventLog, Repository.EventLog);
			// 
			// cmdOK
			// 
			this.cmdOK.Location = new System.Drawing.Point(112, 158);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(75, 23);
			this.cmdOK.TabIndex = 5;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(193, 158);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 23);
			this.cmdCancel.TabIndex = 6;
			this.cmdCancel.Text = "Cancel";
			// 
			// SetupForm
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(278, 190);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblDatabase);
			this.Controls.Add(this.txtDatabase);
			this.Controls.Add(this.lblException);
			this.Controls.Add(this.cmbException);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RR AddOn Setup";
			((System.ComponentModel.ISupportInitialize)(this.txtServer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUser)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDatabase)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbException)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Fills the dialog from the add-on's settings.
		/// </summary>
		public bool LoadConfig(string appName)
		{
			_appName = appName;
			RmsAppConfig config = ConfigManagement.ReadConfig(appName);
			txtServer.Text = config.Database.Server;
			txtDatabase.Text = config.Database.Database;
			txtUser.Text = config.Database.User;
			txtPassword.Text = config.Database.Password;
			// This works because the combo items were added in enum order: File, with value 1,
			// selects the second item.
			cmbException.SelectedIndex = (int)config.Exception;
			return true;
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// A fresh config holds only what the dialog shows.
			RmsAppConfig config = new RmsAppConfig();
			config.Database.Server = txtServer.Text;
			config.Database.Database = txtDatabase.Text;
			config.Database.User = txtUser.Text;
			config.Database.Password = txtPassword.Text;
			// Value is the ExceptionModeEnum kept as the selected item's data value, so an item
			// must be selected, as LoadConfig does.
			config.Exception = (ExceptionModeEnum)cmbException.Value;
			ConfigManagement.WriteConfig(_appName, config);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
