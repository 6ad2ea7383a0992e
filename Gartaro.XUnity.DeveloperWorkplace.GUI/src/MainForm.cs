/*
 * Loads a test assembly into a SandBox, lists its tests in a checked list, runs the checked ones
 * and writes a coloured log of the results. Main shows a splash screen and then runs the form,
 * which can open a file named on the command line. OpenFile creates _sandBox, _locator and
 * _watcher together, and DestroySandbox tears them down together. A check-list index stands for a
 * test's position when walking _locator.TestSuites and then each suite's Tests. PopulateCheckList,
 * PopulateCurrentSelection and runButton_Click must therefore all walk them in the same order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using Gartaro.XUnity.Runtime;
using Gartaro.XUnity.UnitTestDevelopmentKit;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuFileOpen;
		private System.Windows.Forms.MenuItem menuFileExit;
		private System.Windows.Forms.Panel infoPanel;
		private System.Windows.Forms.Label lblAssemblyNameCaption;
		private System.Windows.Forms.Label lblAssemblyName;
		private System.Windows.Forms.Panel testListPanel;
		private System.Windows.Forms.Button runButton;
		private System.Windows.Forms.CheckedListBox checkedTestList;
		private System.Windows.Forms.Button allButton;
		private System.Windows.Forms.Button noneButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.RichTextBox logTextBox;
		private System.Windows.Forms.Label lblAvailableTests;
		private System.Windows.Forms.Splitter mainSplitter;
		private System.Windows.Forms.Panel logPanel;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFileSeparator;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.MenuItem menuFileSaveLog;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuHelpAbout;
		private System.Windows.Forms.MenuItem menuOptions;
		private System.Windows.Forms.MenuItem menuOptionsAppendLog;
		private System.Windows.Forms.MenuItem menuFileClose;
		/// <summary>
		/// Lists the suites and tests of the loaded assembly; it is null when nothing is loaded and
		/// is cleared together with _sandBox.
		/// </summary>
		private AssemblyTestLocator _locator;
		/// <summary>
		/// Non-null exactly while an assembly is loaded; menuFileReopen_Click relies on this and
		/// reads the file path back from it.
		/// </summary>
		private SandBox _sandBox;
		private System.Windows.Forms.MenuItem menuFileRecent;
		/// <summary>
		/// Recent-file list kept under the current user's registry hive; it is written back in
		/// MainForm_Closed.
		/// </summary>
		private MRUList _recentFileList;
		private RecentMenuGenerator _rfmGenerator;
		/// <summary>
		/// Reset at the start of each run and raised by RunTest for assertion failures;
		/// _totalErrors and _testsExecuted follow the same cycle.
		/// </summary>
		private int _totalFailures;
		private MenuItem menuFileReopen;
		private System.Windows.Forms.MenuItem menuHelpIndex;
		private System.Windows.Forms.MenuItem menuHelpContents;
		private System.Windows.Forms.MenuItem menuHelpSearch;
		private int _totalErrors;
		private int _testsExecuted;
		/// <summary>
		/// Hash codes of the tests checked before a reload, used by PopulateCheckList to restore
		/// their check marks.
		/// </summary>
		private CurrentTestSelection _testSelection;
		/// <summary>
		/// Wraps logTextBox; its Modified flag decides whether ContinueIfLogNotSaved has to prompt.
		/// </summary>
		private RichTextLog _logBox;
		private System.Windows.Forms.MenuItem menuHelpHomePage;
		private System.Windows.Forms.MenuItem menuHelpSeparator1;
		private System.Windows.Forms.MenuItem menuHelpSeparator2;
		private string[] _cmdArgs;

		// we need this global so that we can close it in form load
		private static Splash _splash;
		private System.Windows.Forms.MenuItem menuOptionsMonitorChanges;
		private System.Windows.Forms.MenuItem menuOptionsDiscard;
		/// <summary>
		/// Watches the loaded assembly file; OpenFile creates it and DestroySandbox disposes it.
		/// </summary>
		private FileSystemWatcher _watcher;

		/// <summary>
		/// Native HTML Help entry point, called only from menuHelpSearch_Click, which passes a
		/// full-text query structure as the data argument.
		/// </summary>
		[DllImport("hhctrl.ocx", CharSet=CharSet.Unicode, EntryPoint="HtmlHelp")]
		public static extern IntPtr HtmlHelp(IntPtr hwndCaller, string pszFile, uint uCommand, [MarshalAs(UnmanagedType.AsAny)] object dwData);
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MainForm(string[] cmdArgs)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			_cmdArgs = cmdArgs;
			// The icon comes from an embedded resource stream, which the using block closes after
			// the Icon constructor returns.
			using(Stream str = Assembly.GetExecutingAssembly().GetManifestResourceStream("Gartaro.XUnity.DeveloperWorkplace.GUI.App.ico"))
				Icon = new Icon(str);
			_sandBox = null;
			_locator = null;
			_recentFileList = new MRUList(Registry.CurrentUser, @"Software\Lorsadex\AutoTest.NET");

			// Every generated recent-file item shares menuFileRecent_Click, which takes the path
			// from the item's own text.
			_rfmGenerator = new RecentMenuGenerator(_recentFileList, new EventHandler(menuFileRecent_Click));
			UpdateRecentFiles();
			_testSelection = new CurrentTestSelection();
			_logBox = new RichTextLog(logTextBox);

			// try to load assembly passed to us via command line
			if(cmdArgs.Length>0)
			{
				// OpenFile has already shown a message box for the failure, so swallowing the
				// exception here lets the form start with nothing loaded.
				try
				{
					OpenFile(cmdArgs[0]);
				}
				catch(Exception e)
				{
					// ignored, message displayed by the form
				}
			}
		}

		private void UpdateRecentFiles()
		{
			_rfmGenerator.Generate(menuFileRecent);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Standard dispose pattern: managed components are released only on an explicit
			// Dispose, never during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		// WARNING: this code is maintained by form designer, do not modify
		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileOpen = new System.Windows.Forms.MenuItem();
			this.menuFileReopen = new System.Windows.Forms.MenuItem();
			this.menuFileClose = new System.Windows.Forms.MenuItem();
			this.menuFileSaveLog = new System.Windows.Forms.MenuItem();
			this.menuFileSeparator = new System.Windows.Forms.MenuItem();
			this.menuFileRecent = new System.Windows.Forms.MenuItem();
			this.menuFileExit = new System.Windows.Forms.MenuItem();
			this.menuOptions = new System.Windows.Forms.MenuItem();
			this.menuOptionsAppendLog = new System.Windows.Forms.MenuItem();
			this.menuOptionsMonitorChanges = new System.Windows.Forms.MenuItem();
			this.menuOptionsDiscard = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuHelpContents = new System.Windows.Forms.MenuItem();
			this.menuHelpIndex = new System.Windows.Forms.MenuItem();
			this.menuHelpSearch = new System.Windows.Forms.MenuItem();
			this.menuHelpSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuHelpHomePage = new System.Windows.Forms.MenuItem();
			this.menuHelpSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuHelpAbout = new System.Windows.Forms.MenuItem();
			this.infoPanel = new System.Windows.Forms.Panel();
			this.lblAssemblyName = new System.Windows.Forms.Label();
			this.lblAssemblyNameCaption = new System.Windows.Forms.Label();
			this.testListPanel = new System.Windows.Forms.Panel();
			this.lblAvailableTests = new System.Windows.Forms.Label();
			this.noneButton = new System.Windows.Forms.Button();
			this.allButton = new System.Windows.Forms.Button();
			this.runButton = new System.Windows.Forms.Button();
			this.checkedTestList = new System.Windows.Forms.CheckedListBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.mainSplitter = new System.Windows.Forms.Splitter();
			this.logPanel = new System.Windows.Forms.Panel();
			this.logTextBox = new System.Windows.Forms.RichTextBox();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.infoPanel.SuspendLayout();
			this.testListPanel.SuspendLayout();
			this.logPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFile,
																					 this.menuOptions,
																					 this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileOpen,
																					 this.menuFileReopen,
																					 this.menuFileClose,
																					 this.menuFileSaveLog,
																					 this.menuFileSeparator,
																					 this.menuFileRecent,
																					 this.menuFileExit});
			this.menuFile.Text = "&File";
			// 
			// menuFileOpen
			// 
			this.menuFileOpen.Index = 0;
			this.menuFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuFileOpen.Text = "&Open...";
			this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
			// 
			// menuFileReopen
			// 
			this.menuFileReopen.Enabled = false;
			this.menuFileReopen.Index = 1;
			this.menuFileReopen.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.menuFileReopen.Text = "Reopen";
			this.menuFileReopen.Click += new System.EventHandler(this.menuFileReopen_Click);
			// 
			// menuFileClose
			// 
			this.menuFileClose.Enabled = false;
			this.menuFileClose.Index = 2;
			this.menuFileClose.Text = "&Close";
			this.menuFileClose.Click += new System.EventHandler(this.menuFileClose_Click);
			// 
			// menuFileSaveLog
			// 
			this.menuFileSaveLog.Enabled = false;
			this.menuFileSaveLog.Index = 3;
			this.menuFileSaveLog.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menuFileSaveLog.Text = "&Save Log File...";
			this.menuFileSaveLog.Click += new System.EventHandler(this.menuFileSaveLog_Click);
			// 
			// menuFileSeparator
			// 
			this.menuFileSeparator.Index = 4;
			this.menuFileSeparator.Text = "-";
			// 
			// menuFileRecent
			// 
			this.menuFileRecent.Index = 5;
			this.menuFileRecent.Text = "Recent Files";
			// 
			// menuFileExit
			// 
			this.menuFileExit.Index = 6;
			this.menuFileExit.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menuFileExit.Text = "E&xit";
			this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
			// 
			// menuOptions
			// 
			this.menuOptions.Index = 1;
			this.menuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuOptionsAppendLog,
																					 this.menuOptionsMonitorChanges,
																					 this.menuOptionsDiscard});
			this.menuOptions.Text = "O&ptions";
			// 
			// menuOptionsAppendLog
			// 
			this.menuOptionsAppendLog.Index = 0;
			this.menuOptionsAppendLog.Text = "&Append to log file";
			this.menuOptionsAppendLog.Click += new System.EventHandler(this.menuOptionsAppendLog_Click);
			// 
			// menuOptionsMonitorChanges
			// 
			this.menuOptionsMonitorChanges.Index = 1;
			this.menuOptionsMonitorChanges.Text = "&Monitor assembly changes";
			this.menuOptionsMonitorChanges.Click += new System.EventHandler(this.menuOptionsMonitorChanges_Click);
			// 
			// menuOptionsDiscard
			// 
			this.menuOptionsDiscard.Index = 2;
			this.menuOptionsDiscard.Text = "Silently &discard execution log";
			this.menuOptionsDiscard.Click += new System.EventHandler(this.menuOptionsDiscard_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 2;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuHelpContents,
																					 this.menuHelpIndex,
																					 this.menuHelpSearch,
																					 this.menuHelpSeparator1,
																					 this.menuHelpHomePage,
																					 this.menuHelpSeparator2,
																					 this.menuHelpAbout});
			this.menuHelp.Shortcut = System.Windows.Forms.Shortcut.Ins;
			this.menuHelp.Text = "&Help";
			// 
			// menuHelpContents
			// 
			this.menuHelpContents.Index = 0;
			this.menuHelpContents.Text = "Contents...";
			this.menuHelpContents.Click += new System.EventHandler(this.menuHelpContents_Click);
			// 
			// menuHelpIndex
			// 
			this.menuHelpIndex.Index = 1;
			this.menuHelpIndex.Text = "Index...";
			this.menuHelpIndex.Click += new System.EventHandler(this.menuHelpIndex_Click);
			// 
			// menuHelpSearch
			// 
			this.menuHelpSearch.Index = 2;
			this.menuHelpSearch.Text = "Search...";
			this.menuHelpSearch.Click += new System.EventHandler(this.menuHelpSearch_Click);
			// 
			// menuHelpSeparator1
			// 
			this.menuHelpSeparator1.Index = 3;
			this.menuHelpSeparator1.Text = "-";
			// 
			// menuHelpHomePage
			// 
			this.menuHelpHomePage.Index = 4;
			this.menuHelpHomePage.Text = "X-Unity Home Page";
			this.menuHelpHomePage.Click += new System.EventHandler(this.menuHelpHomePage_Click);
			// 
			// menuHelpSeparator2
			// 
			this.menuHelpSeparator2.Index = 5;
			this.menuHelpSeparator2.Text = "-";
			// 
			// menuHelpAbout
			// 
			this.menuHelpAbout.Index = 6;
			this.menuHelpAbout.Text = "&About...";
			this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
			// 
			// infoPanel
			// 
			this.infoPanel.BackColor = System.Drawing.Color.LemonChiffon;
			this.infoPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.infoPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblAssemblyName,
																					this.lblAssemblyNameCaption});
			this.infoPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.infoPanel.Name = "infoPanel";
			this.infoPanel.Size = new System.Drawing.Size(520, 26);
			this.infoPanel.TabIndex = 0;
			// 
			// lblAssemblyName
			// 
			this.lblAssemblyName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lblAssemblyName.AutoSize = true;
			this.lblAssemblyName.Location = new System.Drawing.Point(95, 5);
			this.lblAssemblyName.Name = "lblAssemblyName";
			this.lblAssemblyName.Size = new System.Drawing.Size(0, 13);
			this.lblAssemblyName.TabIndex = 1;
			this.lblAssemblyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblAssemblyNameCaption
			// 
			this.lblAssemblyNameCaption.Location = new System.Drawing.Point(4, 5);
			this.lblAssemblyNameCaption.Name = "lblAssemblyNameCaption";
			this.lblAssemblyNameCaption.Size = new System.Drawing.Size(96, 16);
			this.lblAssemblyNameCaption.TabIndex = 0;
			this.lblAssemblyNameCaption.Text = "Assembly Name:";
			// 
			// testListPanel
			// 
			this.testListPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.lblAvailableTests,
																						this.noneButton,
																						this.allButton,
																						this.runButton,
																						this.checkedTestList});
			this.testListPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.testListPanel.DockPadding.Top = 2;
			this.testListPanel.Location = new System.Drawing.Point(0, 26);
			this.testListPanel.Name = "testListPanel";
			this.testListPanel.Size = new System.Drawing.Size(250, 282);
			this.testListPanel.TabIndex = 1;
			this.testListPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.testListPanel_Layout);
			// 
			// lblAvailableTests
			// 
			this.lblAvailableTests.Location = new System.Drawing.Point(2, 7);
			this.lblAvailableTests.Name = "lblAvailableTests";
			this.lblAvailableTests.Size = new System.Drawing.Size(84, 16);
			this.lblAvailableTests.TabIndex = 11;
			this.lblAvailableTests.Text = "Available Tests:";
			// 
			// noneButton
			// 
			this.noneButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.noneButton.Enabled = false;
			this.noneButton.Location = new System.Drawing.Point(87, 3);
			this.noneButton.Name = "noneButton";
			this.noneButton.Size = new System.Drawing.Size(52, 23);
			this.noneButton.TabIndex = 10;
			this.noneButton.Text = "N&one";
			this.noneButton.Click += new System.EventHandler(this.noneButton_Click);
			// 
			// allButton
			// 
			this.allButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.allButton.Enabled = false;
			this.allButton.Location = new System.Drawing.Point(141, 3);
			this.allButton.Name = "allButton";
			this.allButton.Size = new System.Drawing.Size(52, 23);
			this.allButton.TabIndex = 9;
			this.allButton.Text = "A&ll";
			this.allButton.Click += new System.EventHandler(this.allButton_Click);
			// 
			// runButton
			// 
			this.runButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.runButton.Enabled = false;
			this.runButton.Location = new System.Drawing.Point(195, 3);
			this.runButton.Name = "runButton";
			this.runButton.Size = new System.Drawing.Size(52, 23);
			this.runButton.TabIndex = 8;
			this.runButton.Text = "&Run";
			this.runButton.Click += new System.EventHandler(this.runButton_Click);
			// 
			// checkedTestList
			// 
			this.checkedTestList.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.checkedTestList.CheckOnClick = true;
			this.checkedTestList.HorizontalScrollbar = true;
			this.checkedTestList.IntegralHeight = false;
			this.checkedTestList.Location = new System.Drawing.Point(1, 27);
			this.checkedTestList.Name = "checkedTestList";
			this.checkedTestList.Size = new System.Drawing.Size(247, 255);
			this.checkedTestList.TabIndex = 7;
			this.checkedTestList.ThreeDCheckBoxes = true;
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "dll";
			this.openFileDialog.Filter = "Assemblies (*.dll, *.exe)|*.dll;*.exe|All files (*.*)|*.*";
			this.openFileDialog.Title = "Choose an assembly file";
			// 
			// mainSplitter
			// 
			this.mainSplitter.Location = new System.Drawing.Point(250, 26);
			this.mainSplitter.Name = "mainSplitter";
			this.mainSplitter.Size = new System.Drawing.Size(1, 282);
			this.mainSplitter.TabIndex = 3;
			this.mainSplitter.TabStop = false;
			// 
			// logPanel
			// 
			this.logPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.logTextBox});
			this.logPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logPanel.DockPadding.Top = 2;
			this.logPanel.Location = new System.Drawing.Point(251, 26);
			this.logPanel.Name = "logPanel";
			this.logPanel.Size = new System.Drawing.Size(269, 282);
			this.logPanel.TabIndex = 4;
			// 
			// logTextBox
			// 
			this.logTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logTextBox.Location = new System.Drawing.Point(0, 2);
			this.logTextBox.Name = "logTextBox";
			this.logTextBox.ReadOnly = true;
			this.logTextBox.Size = new System.Drawing.Size(269, 280);
			this.logTextBox.TabIndex = 3;
			this.logTextBox.Text = "";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "log";
			this.saveFileDialog.FileName = "autotest";
			this.saveFileDialog.Filter = "Log Files (*.log)|*.log|All files (*.*)|*.*";
			this.saveFileDialog.Title = "Save Log File";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 308);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.logPanel,
																		  this.mainSplitter,
																		  this.testListPanel,
																		  this.infoPanel});
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "X-Unity Developer Workplace";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.infoPanel.ResumeLayout(false);
			this.testListPanel.ResumeLayout(false);
			this.logPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// Kept in a static field so MainForm_Load can close the splash once the main form is
			// about to appear.
			_splash = new Splash();
			Version v = Assembly.GetEntryAssembly().GetName().Version;
			_splash.lblVersionTitle.Text = String.Format("Version {0}.{1}", v.Major, v.Minor);
			_splash.Show();
			// Paints the splash immediately, since no message loop is running yet to do it;
			// Mono shows and paints a window only when its messages are processed.
			_splash.Update();
			// Handles any other pending messages before the MainForm constructor, which may load
			// an assembly, holds up the thread.
			Application.DoEvents();

			// Blocks until the main form closes.
			Application.Run(new MainForm(args));
		}
		
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			_splash.Close();
		}

		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void noneButton_Click(object sender, System.EventArgs e)
		{
			// Unchecks every item; PopulateCurrentSelection and runButton_Click read only the
			// check state, so no other bookkeeping is needed.
			for(int i=0; i<checkedTestList.Items.Count; i++)
				checkedTestList.SetItemChecked(i, false);
		}

		private void allButton_Click(object sender, System.EventArgs e)
		{
			for(int i=0; i<checkedTestList.Items.Count; i++)
				checkedTestList.SetItemChecked(i, true);
		}

		/// <summary>
		/// Drops the locator before disposing the sandbox that created it and stops the watcher, so
		/// no reload prompt arrives for a closed file. Does nothing when no sandbox is loaded.
		/// </summary>
		private void DestroySandbox()
		{
			if(_sandBox!=null)
			{
				_locator = null;
				_sandBox.Dispose();
				_sandBox = null;
				if(_watcher!=null)
				{
					_watcher.Dispose();
					_watcher = null;
				}
				// Forces a collection right away so objects tied to the disposed sandbox are
				// released now.
				GC.Collect();
			}
		}
		private void menuFileClose_Click(object sender, System.EventArgs e)
		{
			// In append mode the log is kept across files, so no save prompt is needed; otherwise
			// the user may abort here.
			if(!menuOptionsAppendLog.Checked && !ContinueIfLogNotSaved())
				return;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				DestroySandbox();
				_testSelection.Clear();
				lblAssemblyName.Text = "";
				checkedTestList.Items.Clear();
				if(!menuOptionsAppendLog.Checked)
					_logBox.Clear();
				// An empty list leaves nothing to select or run.
				allButton.Enabled = noneButton.Enabled = runButton.Enabled = false;
				menuFileReopen.Enabled = false;
				menuFileClose.Enabled = false;
				menuFileSaveLog.Enabled = false;
				GC.Collect();
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns true when the caller may throw the current log away. The discard option skips
		/// every prompt, and an unmodified log passes without asking.
		/// </summary>
		private bool ContinueIfLogNotSaved()
		{
			if(menuOptionsDiscard.Checked)
				return true;
			
			if(_logBox.Modified)
			{
				switch(MessageBox.Show(this, "Test execution log is not saved. "
					+ "Discard execution results and continue?",
					"X-Unity Developer Workplace",
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
				{
					// Yes means discard the results.
					case DialogResult.Yes:
						return true;
					// No means save first; the caller continues only if the save dialog was
					// confirmed, so cancelling it aborts.
					case DialogResult.No:
						if(SaveLogFile())
							return true;
						else
							return false;
					case DialogResult.Cancel:
						return false;
					// Any other result, such as closing the box, aborts like Cancel.
					default:
						return false;
				}
			}
			return true;
		}
		private void PopulateCheckList()
		{
			// Items are added in suite-then-test order, which runButton_Click and
			// PopulateCurrentSelection rely on to map indices back to tests. Check states are
			// restored from _testSelection, so after a fresh open, when the selection is empty,
			// every item starts unchecked.
			checkedTestList.Items.Clear();
			foreach(TestSuiteInstance suite in _locator.TestSuites)
				foreach(TestInstance test in suite.Tests)
					checkedTestList.Items.Add(new SelectionItem(
						test.GetHashCode(), // nasty hack, but should work for now
						String.Format("{0} ({1})", test.TestName, suite.Name)),
						_testSelection.Contains(test.GetHashCode()));
			// The buttons are enabled only when at least one test was found.
			if(checkedTestList.Items.Count>0)
			{
				allButton.Enabled =	noneButton.Enabled = runButton.Enabled = 
					true;
			}
			else
			{
				allButton.Enabled = noneButton.Enabled = runButton.Enabled = 
					false;
			}
		}

		/// <summary>
		/// Runs on the form's thread through SynchronizingObject. Answering Yes reloads through
		/// menuFileReopen_Click, which disposes this watcher and sets up a new one.
		/// </summary>
		private void OnTestTargetChanged(object source, FileSystemEventArgs args)
		{
			// One rebuild raises several events: only the current watcher asks, and it is paused
			// while it does.
			if(source!=_watcher || !_watcher.EnableRaisingEvents)
				return;
			_watcher.EnableRaisingEvents = false;
			if(DialogResult.Yes == MessageBox.Show(this, "Currently loaded assembly has been changed. Reload the assembly?",
				"Developer Workplace", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				menuFileReopen_Click(source, new EventArgs());
			// Unless the reload replaced it, the watcher goes on watching.
			if(source==_watcher)
				_watcher.EnableRaisingEvents = true;
		}
		/// <summary>
		/// Watches only this file's name within its directory. It reacts both to writes and to the
		/// file being created again, since a rebuild may replace the file.
		/// </summary>
		private void WatchTestTarget(string fileName)
		{
			_watcher = new FileSystemWatcher(System.IO.Path.GetDirectoryName(fileName),
				System.IO.Path.GetFileName(fileName));
			_watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
			// Change events come on a worker thread; the form must handle them on its own thread.
			_watcher.SynchronizingObject = this;
			FileSystemEventHandler handler = new FileSystemEventHandler(OnTestTargetChanged);
			 _watcher.Changed += handler;
			_watcher.Created += handler;
			// Events start only if the monitor option is on; menuOptionsMonitorChanges_Click can
			// switch them later.
			_watcher.EnableRaisingEvents = menuOptionsMonitorChanges.Checked;
		}
		/// <summary>
		/// Any previous sandbox is destroyed before the new one is built. The list, save-dialog
		/// default name, menus and recent-file list are updated only after the locator is created
		/// successfully. On failure, whatever was built is torn down, a message box is shown and
		/// the exception is rethrown, and every caller swallows it.
		/// </summary>
		private void OpenFile(string fileName)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				DestroySandbox();
				lblAssemblyName.Text = "";
				_sandBox = new SandBox(fileName, "Sandbox", "Wintest");
				// Asserts the sandbox's identity permission so that demands for it raised by the
				// following calls succeed without checking callers further up the stack.
				_sandBox.IdentityPermission.Assert();
				_locator = _sandBox.InstantiateLocator();
				lblAssemblyName.Text = _locator.AssemblyName;
				PopulateCheckList();
				saveFileDialog.FileName = _locator.AssemblyShortName;
				menuFileReopen.Enabled = true;
				menuFileClose.Enabled = true;
				_recentFileList.AddItem(new MRUItem(fileName));
				UpdateRecentFiles();
				WatchTestTarget(fileName);
			}
			catch(Exception e)
			{
				DestroySandbox();
				Cursor.Current = Cursors.Default;
				if(!(e is TargetInvocationException))
				{
					// almost always this means that the failure is in .NET's infrastructure
					MessageBox.Show(this, e.Message, "Unable to load assembly");
					throw;
				}
				// most failures in initializing a Sandbox generate TargetInvocationException, which 
				// can be stripped away to get the reasons
				string msg = string.Empty;
				// For example, picking a native DLL fails inside the sandbox with a wrapped
				// BadImageFormatException, and the user sees the short text below.
				if(e.InnerException is BadImageFormatException)
					msg = "This file is not valid .NET assembly.";
				else
					msg = e.InnerException.Message;
				MessageBox.Show(this, msg, "Unable to load assembly");
				// The inner exception is what the callers receive and ignore.
				throw e.InnerException;
			}
		}

		private void menuFileRecent_Click(object sender, System.EventArgs e)
		{
			if(!menuOptionsAppendLog.Checked && !ContinueIfLogNotSaved())
				return;
			
			try
			{
				// The path is the item text minus its first three characters, so the prefix
				// written by the menu generator must stay exactly three characters long.
				OpenFile(((MenuItem) sender).Text.Substring(3));
			}
			catch(Exception ex)
			{
				// message displayed by the form
			}
		}

		private void menuFileOpen_Click(object sender, System.EventArgs e)
		{
			if(!menuOptionsAppendLog.Checked && !ContinueIfLogNotSaved())
				return;
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// Opening a new file clears the log and the remembered selection, so the new
					// assembly's tests start unchecked.
					if(!menuOptionsAppendLog.Checked)
						_logBox.Clear();
					_testSelection.Clear();
					OpenFile(openFileDialog.FileName);
				}
				catch(Exception ex)
				{
					// message displayed by the form
				}
			}
		}

		/// <summary>
		/// Returns false when the suite could not be initialized, and runButton_Click then skips
		/// the suite's remaining checked tests. An InitializationException is logged in maroon with
		/// its inner exception's type; any other exception is logged in red.
		/// </summary>
		private bool InitializeSuite(TestSuiteInstance suite)
		{
			try
			{
				_logBox.AddMessageLine(String.Format("Initializing test suite \"{0}\"", suite.Name),
					Color.Black, FontStyle.Bold);
				suite.Initialize();
				_logBox.NextLine();
				return true;
			}
			catch(InitializationException ie)
			{
				_logBox.AddMessageLine(String.Format("Initialization failed with exception {0}: {1}",
					ie.InnerException.GetType().Name, ie.Message), Color.Maroon, FontStyle.Regular);
				return false;
			}
			catch(Exception e)
			{
				_logBox.AddMessageLine(String.Format("Critical error while initializing suite: {0}",
					e.Message), Color.Red, FontStyle.Regular);
				return false;
			}
		}

		/// <summary>
		/// Errors are only logged, never passed on, so the run goes on with the next suite.
		/// </summary>
		private void DeinitializeSuite(TestSuiteInstance suite)
		{
			try
			{
				_logBox.AddMessageLine(String.Format("Deinitializing test suite \"{0}\"", suite.Name),
					Color.Black, FontStyle.Bold);
				suite.Deinitialize();
				_logBox.NextLine();
			}
			catch(DeinitializationException ie)
			{
				_logBox.AddMessageLine(String.Format("Deinitialization failed with exception {0}: {1}",
					ie.InnerException.GetType().Name, ie.Message), Color.Maroon, FontStyle.Regular);
			}
			catch(Exception e)
			{
				_logBox.AddMessageLine(String.Format("Critical error while deinitializing suite: {0}",
					e.Message), Color.Red, FontStyle.Regular);
			}
		}

		/// <summary>
		/// Public so it can serve as a TestInstance.TraceDelegate target; trace lines are shown in
		/// italics.
		/// </summary>
		public void TraceOutput(string message)
		{
			_logBox.AddMessageLine(String.Format("TRACE: {0}", message), Color.BlueViolet, FontStyle.Italic);
		}
		/// <summary>
		/// An AssertionFailedException counts as a failure, while an ExecutionException or any
		/// other exception counts as an error. The trace handler is attached for this test only and
		/// is removed in finally even when the test throws.
		/// </summary>
		public void RunTest(TestInstance test)
		{
			TestInstance.TraceDelegate dlgt = null;
			try
			{
				_logBox.AddMessageLine(String.Format("Running test \"{0}\" written by {1}", test.TestName,
					test.DeveloperName), Color.Blue, FontStyle.Regular);
				dlgt = new TestInstance.TraceDelegate(TraceOutput);
				test.TraceMessage += dlgt;
				test.Run();
				_logBox.AddMessageLine("Test ran OK", Color.Green, FontStyle.Regular);
				_logBox.NextLine();
			}
			catch(AssertionFailedException e)
			{
				_totalFailures++;
				_logBox.AddMessageLine(String.Format("Failure: {0}", e.Message), Color.Red, FontStyle.Regular);
				_logBox.NextLine();
			}
			catch(ExecutionException e)
			{
				_totalErrors++;
				_logBox.AddMessageLine(String.Format("Error: Exception of type {0} with message \"{1}\".",
					e.InnerException.GetType().FullName, e.Message), Color.Red, FontStyle.Regular);
				_logBox.NextLine();
			}
			catch(Exception e)
			{
				_totalErrors++;
				_logBox.AddMessageLine(String.Format("Critical error of type {0}: {1}",
					e.GetType().Name, e.Message), Color.Red, FontStyle.Italic);
				_logBox.NextLine();
			}
			finally
			{
				try
				{
					test.TraceMessage -= dlgt;
				}
				catch(Exception e) {}
				dlgt = null;
			}
		}
		private void runButton_Click(object sender, System.EventArgs e)
		{
			// If nothing is checked, the method returns without clearing the log or resetting the
			// counters.
			if(checkedTestList.CheckedIndices.Count <= 0)
				return;
			
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				allButton.Enabled =	noneButton.Enabled = runButton.Enabled = false;
				_totalFailures = 0;
				_totalErrors = 0;
				_testsExecuted = 0;
				
				if(!menuOptionsAppendLog.Checked)
					_logBox.Clear();
				else
				{
					// In append mode the new run is written below the previous one, separated by
					// an empty line.
					_logBox.StartAppending();
					_logBox.NextLine();
				}
				
				_logBox.AddMessageLine(String.Format("Testing assembly {0}", _locator.AssemblyShortName),
					Color.Black, FontStyle.Underline | FontStyle.Bold);
				_logBox.NextLine();
				Progress progress = new Progress();
				progress.Owner = this;
				progress.StartPosition = FormStartPosition.Manual;
				// Centres the progress window over the form: for a form at (100,100) sized 520x370
				// and a progress window sized 300x100, x = 100+260-150 = 210 and y = 100+185-50 =
				// 235.
				progress.Location = new Point(
					Location.X + (Size.Width/2) - (progress.Size.Width/2),
					Location.Y + (Size.Height/2) - (progress.Size.Height/2));
				progress.lblTotalValue.Text = checkedTestList.Items.Count.ToString();
				progress.lblExecutedValue.Text = "0";
				progress.progressBar.Minimum = 0;
				progress.progressBar.Maximum = checkedTestList.CheckedIndices.Count;
				progress.progressBar.Value = 0;
				progress.Show();
				progress.Update();

				// i is the check-list index of the current test across all suites; j counts the
				// tests run and drives the progress bar.
				int i=0, j=0;
				bool initOk, ignore;
				DateTime start = DateTime.Now;
				foreach(TestSuiteInstance suite in _locator.TestSuites)
				{
					// A suite is initialized lazily at its first checked test. After a failed
					// initialization, ignore makes its other checked tests be skipped without
					// another attempt.
					initOk = ignore = false;
					foreach(TestInstance test in suite.Tests)
					{
						// Example: suites A with 2 tests and B with 1 test give indices 0 and 1
						// for A and 2 for B. With indices 1 and 2 checked, A is initialized before
						// its second test and B before its only test.
						if(checkedTestList.CheckedIndices.Contains(i))
						{
							if(!ignore)
							{
							
								if(!initOk)
								{
									if(!InitializeSuite(suite))
									{
										// i must advance on every continue as well, otherwise
										// later indices would point at the wrong items.
										i++;
										ignore = true;
										continue;
									}
									initOk = true;
								}
							}
							else
							{
								i++;
								continue;
							}
							RunTest(test);
							_testsExecuted++;
							j++;
							progress.progressBar.Value = j;
							progress.lblExecutedValue.Text = j.ToString();
							progress.Update();
						}
						i++;
					}
					// Only suites that were actually initialized are deinitialized, so a suite
					// with no checked tests is never touched.
					if(initOk)
						DeinitializeSuite(suite);
				}
				DateTime finish = DateTime.Now;
				TimeSpan elapsed = finish.Subtract(start);
				_logBox.AddMessageLine(String.Format("Execution started: {0}",
					start.ToString()), Color.Black, FontStyle.Regular);
				_logBox.AddMessageLine(String.Format("Execution finished: {0}",
					finish.ToString()), Color.Black, FontStyle.Regular);
				_logBox.AddMessageLine(String.Format("Time elapsed: {0}",
					elapsed.ToString()), Color.Black, FontStyle.Regular);
				_logBox.NextLine();
					
					
				// Skipped and uninitialized tests are not counted, so a run in which every suite
				// failed to initialize reports that no tests ran.
				if(_testsExecuted > 0)
				{
					if(_totalFailures==0 && _totalErrors==0)
						_logBox.AddMessageLine("ALL TESTS PASSED", Color.Green, FontStyle.Bold);
					else
						_logBox.AddMessageLine(String.Format("SOME TESTS FAILED: {0} failure(s), {1} error(s)", 
							_totalFailures, _totalErrors), Color.Red, FontStyle.Bold);
				}
				else
					_logBox.AddMessageLine("NO TESTS WERE EXECUTED", Color.DarkCyan, FontStyle.Bold);
					
				progress.Hide();
				progress.Close();
				allButton.Enabled =	noneButton.Enabled = runButton.Enabled = true;
				// Saving is offered only after a run has produced a log.
				menuFileSaveLog.Enabled = true;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void testListPanel_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Keeps the test list at least 250 pixels wide, the width its buttons were laid out
			// for, when the splitter is dragged.
			if(testListPanel.Width<250)
				testListPanel.Width = 250;
		}

		/// <summary>
		/// Returns false when the dialog is cancelled; ContinueIfLogNotSaved treats that as
		/// aborting.
		/// </summary>
		private bool SaveLogFile()
		{
			if(saveFileDialog.ShowDialog(this)==DialogResult.OK)
			{
				_logBox.SaveToFile(saveFileDialog.FileName);
				return true;
			}
			else
				return false;
			
		}
		private void menuFileSaveLog_Click(object sender, System.EventArgs e)
		{
			SaveLogFile();
		}

		private void menuHelpAbout_Click(object sender, System.EventArgs e)
		{
			AboutBox box = new AboutBox();
			box.ShowDialog(this);
		}

		private void menuOptionsAppendLog_Click(object sender, System.EventArgs e)
		{
			menuOptionsAppendLog.Checked = ! menuOptionsAppendLog.Checked;
		}

		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			// Runs only after MainForm_Closing has allowed the close.
			_recentFileList.Save();	
		}

		/// <summary>
		/// Records the hash codes of the checked tests, walking the same order as
		/// PopulateCheckList, so the checks survive a reload.
		/// </summary>
		private void PopulateCurrentSelection()
		{
			int i=0;
			_testSelection.Clear();

			foreach(TestSuiteInstance suite in _locator.TestSuites)
				foreach(TestInstance test in suite.Tests)
				{
					if(checkedTestList.CheckedIndices.Contains(i))
						_testSelection.AddTestCase(test.GetHashCode());
					i++;
				}
		}
		private void menuFileReopen_Click(object sender, System.EventArgs e)
		{
			if(_sandBox==null)
			{
				MessageBox.Show(this, "No file was open", "Cannot reopen file");
				return;
			}
			try
			{
				if(!menuOptionsAppendLog.Checked && !ContinueIfLogNotSaved())
					return;
				this.Cursor = Cursors.WaitCursor;
				// The path must be read before DestroySandbox releases the sandbox that holds it.
				string fileName = _sandBox.AssemblyFile;
				// Saved before the list is cleared, since the selection is read from the current
				// check states.
				PopulateCurrentSelection();
				DestroySandbox();
				checkedTestList.Items.Clear();
				if(!menuOptionsAppendLog.Checked)
					_logBox.Clear();
				menuFileSaveLog.Enabled = false;
				allButton.Enabled =	noneButton.Enabled = runButton.Enabled = false;
				OpenFile(fileName);
			}
			catch(Exception ex)
			{
				// message displayed by the form
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void menuHelpIndex_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelpIndex(this, System.IO.Path.Combine(
				AppDomain.CurrentDomain.BaseDirectory, "Help\\x-unity.chm"));
		}

		private void menuHelpContents_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelp(this, System.IO.Path.Combine(
				AppDomain.CurrentDomain.BaseDirectory, "Help\\x-unity.chm"),
				HelpNavigator.TableOfContents);
		}

		private void menuHelpSearch_Click(object sender, System.EventArgs e)
		{
			HH_FTS_QUERY fts = new HH_FTS_QUERY();
			// cbStruct must hold the marshalled size of the structure.
			fts.cbStruct = Marshal.SizeOf(typeof(HH_FTS_QUERY));
			fts.fUniCodeStrings = 1; 
			fts.pszSearchQuery = "";
			fts.iProximity = 0;
			fts.fStemmedSearch = 0;
			fts.fTitleOnly = 0;
			fts.fExecute = 1;
			fts.pszWindow = "";
			HtmlHelp(this.Handle, System.IO.Path.Combine(
				AppDomain.CurrentDomain.BaseDirectory, "Help\\x-unity.chm"), 3u, fts);
		}

		private void menuHelpHomePage_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
				myProcess.StartInfo.FileName = "http://x-unity.example";
				myProcess.StartInfo.CreateNoWindow = false;
				// Shell execution opens the address in the default browser.
				myProcess.StartInfo.UseShellExecute = true;
				myProcess.Start();
			}
			catch(Exception ex)
			{
				// Couldn't start the browser
				MessageBox.Show(this, "Unable to navigate your web browser to X-Unity home page. "
					+ "Please navigate your browser manually to http://x-unity.example",
					"X-Unity Developer Workplace", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled when the user declines to discard or save an unsaved log;
			// unlike the file menu actions, the append option does not skip this check.
			e.Cancel = !ContinueIfLogNotSaved();
		}

		private void menuOptionsMonitorChanges_Click(object sender, System.EventArgs e)
		{
			// When a watcher exists, its state is toggled and the check mark mirrors it. Otherwise
			// only the mark changes, and the next WatchTestTarget reads it.
			if(_watcher!=null)
			{
				_watcher.EnableRaisingEvents = !_watcher.EnableRaisingEvents;
				menuOptionsMonitorChanges.Checked = _watcher.EnableRaisingEvents;
			}
			else
				menuOptionsMonitorChanges.Checked = !menuOptionsMonitorChanges.Checked;
		}

		private void menuOptionsDiscard_Click(object sender, System.EventArgs e)
		{
			// Read by ContinueIfLogNotSaved; while checked, every unsaved-log prompt is skipped.
			menuOptionsDiscard.Checked = !menuOptionsDiscard.Checked;	
		}
	}
}
