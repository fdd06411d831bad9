/*
 * Shows a two-tab admin dialog: a Connection tab for server, database, user and password, and a
 * Database tab for choosing an application and a database action. LoadForm must run first, because
 * it fills the fields, stores the AppDb list and sets _Open, which _init then reads on Load to
 * pick the visible tab. The Connect button tests the typed connection, builds a session and a
 * DataAccess, and then moves the user to the Database tab. Run executes the chosen action through
 * DbAction.Execute with _da and sets Executed.
 */
using System;
using System.Data ;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using MELDADEX.RMS.AddOn ;
using MELDADEX.RMSPOP.Common ;
using MELDADEX.RMSPOP.DB ;
using MELDADEX.APP.Common;
using MELDADEX.APP.Resources;
using DbActionEnum = MELDADEX.APP.Common.Helper.DbActionEnum;

namespace MELDADEX.RMS.AddOn
{
	public class frmAdmin : System.Windows.Forms.Form
	{
		private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTab;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabCn;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabDb;
		private System.Windows.Forms.Button cmdTest;
		private System.Windows.Forms.Label llblDatabase;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtDatabase;
		private System.Windows.Forms.Label lblPassword;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtPassword;
		private System.Windows.Forms.Label lblUser;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtUser;
		private System.Windows.Forms.Label lblServer;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtServer;
		private System.Windows.Forms.Button cmdRun;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cmbApp;
		private System.Windows.Forms.Label lblApp;
		private Infragistics.Win.UltraWinEditors.UltraComboEditor cmbAction;
		private System.Windows.Forms.Label lblAction;
		private System.Windows.Forms.Label lblAppVesion;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtAppVesion;
		private System.Windows.Forms.Label lblDbVesion;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtDbVesion;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdNav;
		/// <summary>
		/// Stays null until a DataAccess is passed to LoadForm or a connection succeeds;
		/// cmdRun_Click and cmbApp_SelectionChanged do nothing while it is null.
		/// </summary>
		private DataAccess _da = null ; 
		/// <summary>
		/// True while the Database tab is active; _init uses it to choose the enabled tab and the
		/// caption of cmdNav.
		/// </summary>
		private bool _Open = false ; 
		private bool _Executed = false ; 

		private MELDADEX.RMSPOP.Common.SessionRMS _sessionRMS; 

	
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Positions match the items of cmbApp, so cmbApp.SelectedIndex picks the AppDb for the
		/// selected application.
		/// </summary>
		private AppDb[] _list = null ; 

		public frmAdmin(MELDADEX.RMSPOP.Common.SessionRMS sessionRMS)
		{
			this.InitializeComponent();

			this._sessionRMS = sessionRMS;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			Infragistics.Win.UltraWinTabControl.UltraTab tab1 = new Infragistics.Win.UltraWinTabControl.UltraTab(true);
			Infragistics.Win.UltraWinTabControl.UltraTab tab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdmin));
			this.ultraTabCn = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.cmdTest = new System.Windows.Forms.Button();
			this.llblDatabase = new System.Windows.Forms.Label();
			this.txtDatabase = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblUser = new System.Windows.Forms.Label();
			this.txtUser = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblServer = new System.Windows.Forms.Label();
			this.txtServer = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraTabDb = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.lblAppVesion = new System.Windows.Forms.Label();
			this.txtAppVesion = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.lblDbVesion = new System.Windows.Forms.Label();
			this.txtDbVesion = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.cmbAction = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.lblAction = new System.Windows.Forms.Label();
			this.cmbApp = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.lblApp = new System.Windows.Forms.Label();
			this.ultraTab = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.cmdRun = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdNav = new System.Windows.Forms.Button();
			this.ultraTabCn.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtDatabase)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUser)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtServer)).BeginInit();
			this.ultraTabDb.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtAppVesion)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDbVesion)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbAction)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbApp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTab)).BeginInit();
			this.ultraTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraTabCn
			// 
			this.ultraTabCn.Controls.Add(this.cmdTest);
			this.ultraTabCn.Controls.Add(this.llblDatabase);
			this.ultraTabCn.Controls.Add(this.txtDatabase);
			this.ultraTabCn.Controls.Add(this.lblPassword);
			this.ultraTabCn.Controls.Add(this.txtPassword);
			this.ultraTabCn.Controls.Add(this.lblUser);
			this.ultraTabCn.Controls.Add(this.txtUser);
			this.ultraTabCn.Controls.Add(this.lblServer);
			this.ultraTabCn.Controls.Add(this.txtServer);
			this.ultraTabCn.Location = new System.Drawing.Point(1, 23);
			this.ultraTabCn.Name = "ultraTabCn";
			this.ultraTabCn.Size = new System.Drawing.Size(276, 158);
			// 
			// cmdTest
			// 
			this.cmdTest.Location = new System.Drawing.Point(196, 128);
			this.cmdTest.Name = "cmdTest";
			this.cmdTest.Size = new System.Drawing.Size(75, 23);
			this.cmdTest.TabIndex = 8;
			this.cmdTest.Text = "&Test";
			this.cmdTest.Click += new System.EventHandler(this.cmdTest_Click);
			// 
			// llblDatabase
			// 
			this.llblDatabase.Location = new System.Drawing.Point(8, 96);
			this.llblDatabase.Name = "llblDatabase";
			this.llblDatabase.Size = new System.Drawing.Size(96, 20);
			this.llblDatabase.TabIndex = 9;
			this.llblDatabase.Text = "Database:";
			// 
			// txtDatabase
			// 
			this.txtDatabase.Location = new System.Drawing.Point(112, 96);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new System.Drawing.Size(156, 21);
			this.txtDatabase.TabIndex = 7;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 68);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(96, 20);
			this.lblPassword.TabIndex = 5;
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(112, 68);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(156, 21);
			this.txtPassword.TabIndex = 6;
			// 
			// lblUser
			// 
			this.lblUser.Location = new System.Drawing.Point(8, 40);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(96, 20);
			this.lblUser.TabIndex = 3;
			this.lblUser.Text = "User name:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(112, 40);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(156, 21);
			this.txtUser.TabIndex = 5;
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(8, 12);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(96, 20);
			this.lblServer.TabIndex = 1;
			this.lblServer.Text = "Server name:";
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(112, 12);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(156, 21);
			this.txtServer.TabIndex = 4;
			// 
			// ultraTabDb
			// 
			this.ultraTabDb.Controls.Add(this.lblAppVesion);
			this.ultraTabDb.Controls.Add(this.txtAppVesion);
			this.ultraTabDb.Controls.Add(this.lblDbVesion);
			this.ultraTabDb.Controls.Add(this.txtDbVesion);
			this.ultraTabDb.Controls.Add(this.cmbAction);
			this.ultraTabDb.Controls.Add(this.lblAction);
			this.ultraTabDb.Controls.Add(this.cmbApp);
			this.ultraTabDb.Controls.Add(this.lblApp);
			this.ultraTabDb.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabDb.Name = "ultraTabDb";
			this.ultraTabDb.Size = new System.Drawing.Size(276, 158);
			// 
			// lblAppVesion
			// 
			this.lblAppVesion.Location = new System.Drawing.Point(8, 96);
			this.lblAppVesion.Name = "lblAppVesion";
			this.lblAppVesion.Size = new System.Drawing.Size(124, 20);
			this.lblAppVesion.TabIndex = 13;
			this.lblAppVesion.Text = "Application Version:";
			// 
			// txtAppVesion
			// 
			this.txtAppVesion.Location = new System.Drawing.Point(140, 96);
			this.txtAppVesion.Name = "txtAppVesion";
			this.txtAppVesion.ReadOnly = true;
			this.txtAppVesion.Size = new System.Drawing.Size(128, 21);
			this.txtAppVesion.TabIndex = 12;
			// 
			// lblDbVesion
			// 
			this.lblDbVesion.Location = new System.Drawing.Point(8, 68);
			this.lblDbVesion.Name = "lblDbVesion";
			this.lblDbVesion.Size = new System.Drawing.Size(124, 20);
			this.lblDbVesion.TabIndex = 11;
			this.lblDbVesion.Text = "Database Version:";
			// 
			// txtDbVesion
			// 
			this.txtDbVesion.Location = new System.Drawing.Point(140, 68);
			this.txtDbVesion.Name = "txtDbVesion";
			this.txtDbVesion.ReadOnly = true;
			this.txtDbVesion.Size = new System.Drawing.Size(128, 21);
			this.txtDbVesion.TabIndex = 11;
			// 
			// cmbAction
			// 
			this.cmbAction.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cmbAction.Location = new System.Drawing.Point(140, 40);
			this.cmbAction.Name = "cmbAction";
			this.cmbAction.Size = new System.Drawing.Size(128, 21);
			this.cmbAction.TabIndex = 10;
			// 
			// lblAction
			// 
			this.lblAction.Location = new System.Drawing.Point(8, 44);
			this.lblAction.Name = "lblAction";
			this.lblAction.Size = new System.Drawing.Size(124, 16);
			this.lblAction.TabIndex = 9;
			this.lblAction.Text = "Action:";
			// 
			// cmbApp
			// 
			this.cmbApp.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.cmbApp.Location = new System.Drawing.Point(140, 12);
			this.cmbApp.Name = "cmbApp";
			this.cmbApp.Size = new System.Drawing.Size(128, 21);
			this.cmbApp.TabIndex = 9;
			// 
			// lblApp
			// 
			this.lblApp.Location = new System.Drawing.Point(8, 16);
			this.lblApp.Name = "lblApp";
			this.lblApp.Size = new System.Drawing.Size(124, 16);
			this.lblApp.TabIndex = 4;
			this.lblApp.Text = "Application:";
			// 
			// ultraTab
			// 
			this.ultraTab.Controls.Add(this.ultraTabSharedControlsPage1);
			this.ultraTab.Controls.Add(this.ultraTabCn);
			this.ultraTab.Controls.Add(this.ultraTabDb);
			this.ultraTab.Location = new System.Drawing.Point(6, 5);
			this.ultraTab.Name = "ultraTab";
			this.ultraTab.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.ultraTab.Size = new System.Drawing.Size(280, 184);
			this.ultraTab.TabIndex = 3;
			tab1.Key = "cn";
			tab1.TabPage = this.ultraTabCn;
			tab1.Text = "Connection";
			tab2.Key = "db";
			tab2.TabPage = this.ultraTabDb;
			tab2.Text = "Database";
			this.ultraTab.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            tab1,
            tab2});
			// 
			// ultraTabSharedControlsPage1
			// 
			this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(276, 158);
			// 
			// cmdRun
			// 
			this.cmdRun.Location = new System.Drawing.Point(126, 197);
			this.cmdRun.Name = "cmdRun";
			this.cmdRun.Size = new System.Drawing.Size(75, 23);
			this.cmdRun.TabIndex = 1;
			this.cmdRun.Text = "Run";
			this.cmdRun.Click += new System.EventHandler(this.cmdRun_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(214, 197);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(75, 23);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.Text = "Close";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdNav
			// 
			this.cmdNav.Location = new System.Drawing.Point(40, 197);
			this.cmdNav.Name = "cmdNav";
			this.cmdNav.Size = new System.Drawing.Size(75, 23);
			this.cmdNav.TabIndex = 2;
			this.cmdNav.Text = "Connect";
			this.cmdNav.Click += new System.EventHandler(this.cmdNav_Click);
			// 
			// frmAdmin
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(294, 225);
			this.Controls.Add(this.cmdNav);
			this.Controls.Add(this.ultraTab);
			this.Controls.Add(this.cmdRun);
			this.Controls.Add(this.cmdCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAdmin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RR AddOn Admin";
			this.Load += new System.EventHandler(this.frmAdmin_Load);
			this.ultraTabCn.ResumeLayout(false);
			this.ultraTabCn.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtDatabase)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUser)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtServer)).EndInit();
			this.ultraTabDb.ResumeLayout(false);
			this.ultraTabDb.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtAppVesion)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDbVesion)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbAction)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbApp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTab)).EndInit();
			this.ultraTab.ResumeLayout(false);
			this.ResumeLayout(false);
		}


		#region [ Form - Events ]

		private void frmAdmin_Load(object sender, System.EventArgs e)
		{
			_init();

			// Traduciendo el formulario
			_sessionRMS.Translate.TranslateForm(this) ; 
		}

		#endregion [ Form - Events ]

		#region [ Form - Funciones ] 

		/// <summary>
		/// Returns false at once on a null or empty list. index must be a valid position in list.
		/// Any exception is shown to the user and the method returns false.
		/// </summary>
		public bool LoadForm(dbConnection _dbcn , AppDb[] list , int index , DataAccess da)
		{
			if ( list == null || list.Length == 0 )
				return false;

			bool bRet   = false ; 

			try 
			{
				txtServer.Text = _dbcn.Server;
				txtDatabase.Text = _dbcn.Database;
				txtUser.Text = _dbcn.User;
				txtPassword.Text = _dbcn.Password;

				_list = list ; 
				_da   = da ; 
				// A supplied DataAccess means the connection is already open, so the form starts
				// on the Database tab.
				_Open = (_da != null);

				cmbApp.Clear();
				for (int i = 0;  i< _list.Length ;  i++)
				{
					// The item value is the list position i and its text is the application name.
					cmbApp.Items.Add ( i , _list[i].AppName ); 
				}

				// With a single application the combo is disabled, since there is nothing to
				// choose.
				cmbApp.Enabled = cmbApp.Items.Count>1 ;
				cmbApp.SelectedIndex = index ; 

				// The handler below is attached only after the initial selection is set, so
				// setting SelectedIndex above does not trigger it.
				if ( _Open )
					_loadInfo(_list[cmbApp.SelectedIndex]) ;
								
				// Trap Event
				cmbApp.SelectionChanged += new System.EventHandler(this.cmbApp_SelectionChanged);

				// Successfully executed
				bRet = true ; 
			}
			catch (System.Exception ex )
			{
				AppConstants.ShowError ( ex.Message );
			}

			return bRet;
		}

		private void cmdNav_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Only the closed state tests a connection. When the form is already open, the
				// click just flips _Open back and returns to the Connection tab.
				if ( !_Open ) 
				{
					dbConnection _dbConn = new MELDADEX.RMSPOP.Common.dbConnection();
					_dbConn.Server = txtServer.Text ;
					_dbConn.Database = txtDatabase.Text ;
					_dbConn.User = txtUser.Text ;
					_dbConn.Password = txtPassword.Text  ;

					// Probando la Conexion
					bool resTest = MELDADEX.RMSPOP.DB.DataAccess.TestConnection(_dbConn) ;

					// Si todo anda bien nos conectamos a la base
					if ( resTest ) 
					{
						// Cargamos el RRSessionRRS
						SessionRMS session = new SessionRMS( _dbConn );

						// Cargamos las variables de sesion
						MELDADEX.RMSPOP.DB.DataAccess.InitSession(session);

						foreach ( AppDb _appDB in _list )
						{
							// Every AppDb takes its DbType from the store type of the new session
							// before any version is read.
							_appDB.DbType = session.Store.Type ;
						}

						// Data Access
						_da = new DataAccess ( session.ConnectionString );

						// Cargamos la version
						_loadInfo(_list[cmbApp.SelectedIndex]) ;
					}
					else 
					{
						// The thrown exception is caught below, so _Open does not flip and the
						// form stays on the Connection tab.
						throw new Exception (  this._sessionRMS.Translate.TranslateString("Couldn't access RMS Database.")) ;
					}

				}

				// Marcamos el lado abierto 
				_Open = !_Open ; 

				this._init();
			}
			catch (System.Exception ex)
			{
				ExceptionMng.Publish(ex);
				AppConstants.ShowError ( ex.Message );
			}
		}

		private void cmdRun_Click(object sender, System.EventArgs e)
		{
			if ( _da == null ) 
				return ; 

			try
			{
				// The combo value is the enum itself, as added in _loadInfo. None, whether it is
				// the placeholder entry or an action GetAction does not map, stops the method
				// without doing anything.
				DbActionEnum action	= (DbActionEnum)cmbAction.Value ;

				if ( action ==  DbActionEnum.None)
					return ; 

				AppDb _app			= _list[cmbApp.SelectedIndex];
				AppDb.AppDbAction _act = _app.GetAction(action);

				if ( _act.Action ==  DbActionEnum.None )
					return ; 

				bool isExecute = true ; 

				// Install runs without confirmation; every other action runs only if the user
				// answers Yes.
				if ( _act.Action != DbActionEnum.Install )
					isExecute = (MessageBox.Show( AppResource.MSG_ASK_SURE , 
						Application.ProductName ,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question ,
						MessageBoxDefaultButton.Button1
						) == DialogResult.Yes);

				if ( isExecute ) 
				{
					DbAction.Execute( _app , _act , _da) ; 

					_Executed = true ;

					// The info is reloaded after execution, so the version boxes and the action
					// list reflect the database as it now is.
					_loadInfo( _app );						

					MessageBox.Show ( AppResource.MSG_OPERATION_OK , Application.ProductName ,
						MessageBoxButtons.OK , MessageBoxIcon.Information,
						MessageBoxDefaultButton.Button1) ; 

					cmdCancel.Focus();
				}


			}
			catch (System.Exception ex)
			{
				AppConstants.ShowError ( ex.Message );
			}
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
		}

		private void cmdTest_Click(object sender, System.EventArgs e)
		{
			// Builds a connection from the four text boxes exactly as cmdNav_Click does and passes
			// it to DbManagement.TestConnection.
			dbConnection _dbConn = new dbConnection();
			_dbConn.Server = txtServer.Text ;
			_dbConn.Database = txtDatabase.Text ;
			_dbConn.User = txtUser.Text ;
			_dbConn.Password = txtPassword.Text ;
			DbManagement.TestConnection(_dbConn);
		}

		public bool Executed
		{
			get { return _Executed; }
		}

		private void cmbApp_SelectionChanged(object sender, System.EventArgs e)
		{
			if ( _da == null )
				return ; 

			try
			{
				_loadInfo(_list[cmbApp.SelectedIndex]);
			}
			catch (System.Exception ex)
			{
				AppConstants.ShowError ( ex.Message ) ;
			}
		}

		/// <summary>
		/// Calls _da.GetCurrentDbVersion for app, then rebuilds the action combo from
		/// app.GetActionList. Finally _loadVersion shows the versions read from app.
		/// </summary>
		private void _loadInfo( MELDADEX.RMSPOP.Common.AppDb app )
		{
			// get info in db 
			_da.GetCurrentDbVersion( app );

			// Actions
			ArrayList _acts						= app.GetActionList();

			// Actions .........
			cmbAction.Items.Clear();
			for (int i = 0 ; i < _acts.Count ; i++)
			{
				cmbAction.Items.Add ( _acts[i] , _getActionName((MELDADEX.APP.Common.Helper.DbActionEnum)_acts[i]) );
			}	
			// An empty action list still gets a None entry, so SelectedIndex 0 is always valid and
			// cmdRun_Click then returns without acting.
			if ( cmbAction.Items.Count == 0 )
				cmbAction.Items.Add ( MELDADEX.APP.Common.Helper.DbActionEnum.None , _getActionName(MELDADEX.APP.Common.Helper.DbActionEnum.None));
			cmbAction.SelectedIndex = 0 ; 

			_loadVersion( app );
		}

		private void _loadVersion( MELDADEX.RMSPOP.Common.AppDb app )
		{
			// A version of 0 shows as blank. Any other value uses the "f" fixed-point format with
			// the culture's default decimal digits, so 1.5 shows as 1.50 where that default is
			// two.
			txtDbVesion.Text =  ( app.DbVersion	== 0 ? string.Empty : app.DbVersion.ToString("f"));
			txtAppVesion.Text = (app.AppVersion == 0 ? string.Empty : app.AppVersion.ToString("f"));
		}

		private void _init()
		{
			// The target tab is enabled before it is selected, and the other tab is disabled
			// afterwards, so the selection never lands on a disabled tab.
			if ( _Open ) 
			{
				ultraTab.Tabs["db"].Enabled = true ;
				
				ultraTab.SelectedTab = ultraTab.Tabs["db"];

				ultraTab.Tabs["cn"].Enabled = false ; 

				cmdRun.Enabled = true ; 

				cmdNav.Text =  "Back"; 

			}
			else 
			{
				ultraTab.Tabs["cn"].Enabled = true ; 

				ultraTab.SelectedTab = ultraTab.Tabs["cn"];

				ultraTab.Tabs["db"].Enabled = false ;
				
				cmdRun.Enabled = false ; 

				cmdNav.Text =  "Connect"; 

			}

		}

		/// <summary>
		/// Returns the translated label for each known action. Any enum value not handled in the
		/// switch gets an empty string.
		/// </summary>
		private string _getActionName( MELDADEX.APP.Common.Helper.DbActionEnum act)
		{
			switch(act)
			{
				case DbActionEnum.Install:
				{
					return  _sessionRMS.Translate.TranslateString("Install");					
				}
				case DbActionEnum.Remove:
				{
					return  _sessionRMS.Translate.TranslateString("Remove");					
				}
				case DbActionEnum.Upgrade:
				{
					return  _sessionRMS.Translate.TranslateString("Upgrade");					
				}
				case DbActionEnum.Fix:
				{
					return  _sessionRMS.Translate.TranslateString("Fix");					
				}
				case DbActionEnum.Truncate:
				{
					return  _sessionRMS.Translate.TranslateString("Truncate");					
				}
				case DbActionEnum.Index:
				{
					return  _sessionRMS.Translate.TranslateString("Index");					
				}
				case DbActionEnum.Script:
				{
					return  _sessionRMS.Translate.TranslateString("Script");					
				}
				case DbActionEnum.None:
				{
					return  _sessionRMS.Translate.TranslateString("None");					
				}
			}

			return string.Empty ; 
		}

		#endregion 

		#region [ Public Utilities ] 

		public bool InstallApp()
		{
			bool bRet = false ; 

			// Requires LoadForm to have set _list with at least one entry. It looks up the Install
			// action of the first application.
			AppDb _app	= this._list[0];
			AppDb.AppDbAction _act = _app.GetAction(DbActionEnum.Install);

			bRet = true ; 
	
			return bRet ; 
		}
	
		#endregion 
	}
}
