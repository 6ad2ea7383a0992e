/*
 * Drives the Developer Workplace main form in process through the Gui helper. It opens assemblies
 * from the command line, the Open dialog and the recent-files menu, checks and runs tests, reloads
 * and closes, saves the log, reacts to changes in a monitored file, and uses the Help menu.
 * Gui.Answer is set up before the action that opens a modal dialog, and its result is called
 * afterwards to get that dialog's text. Private controls and fields are reached by name through
 * Field.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace XUnity.Tests
{
	public class WorkplaceTests
	{
		/// <summary>
		/// Victim holds three calculator tests that all pass; Samples is this test assembly with
		/// its failing sample suites.
		/// </summary>
		static readonly string Victim = Programs.PathOf("TestVictim.dll");
		static readonly string Samples = Programs.PathOf("XUnity.Tests.dll");

		[Fact]
		public void OpensFromCommandLineAndRunsCheckedTests()
		{
			Gui.Run(() =>
			{
				using (var form = Gui.Start(Victim))
				{
					// Entries read "test name (suite type)"; the suffix is cut and the names
					// sorted, since list order is not checked.
					Assert.Equal(new[] { "Add Test", "Divide Test", "Subtract Test" },
						form.Tests().Select(t => t.Replace(" (Gartaro.XUnity.TestVictim.CalculatorTest)", "")).OrderBy(t => t));
					Assert.NotNull(form.Icon);
					form.Press("allButton");
					// allButton checks all three tests, and noneButton clears them.
					Assert.Equal(3, form.Checked().Length);
					form.Press("noneButton");
					Assert.Empty(form.Checked());
					form.Press("allButton");
					form.Press("runButton");
					string log = form.Log();
					Assert.Contains("Testing assembly TestVictim", log);
					Assert.Contains("TRACE: Hello from Add Test!!!", log);
					Assert.Contains("Time elapsed:", log);
					Assert.Contains("ALL TESTS PASSED", log);
				}
			});
		}

		[Fact]
		public void OpensChosenFileAndListsItUnderRecentFiles()
		{
			Gui.Run(() =>
			{
				using (var form = Gui.Start())
				{
					// The dialog's FileName is preset, so answering Open picks this file.
					form.Field<OpenFileDialog>("openFileDialog").FileName = Samples;
					var dialog = Gui.Answer("Open");
					form.Press("menuFileOpen");
					Assert.NotNull(dialog());
					Assert.Contains("Takes Parameter (XUnity.Tests.Samples.ParameterSuite)", form.Tests());
					form.Close();
				}
				// This second form, started after the first closes, shows the file as recent entry
				// 1, and clicking it loads the assembly.
				using (var form = Gui.Start())
				{
					MenuItem recent = form.Field<MenuItem>("menuFileRecent").MenuItems[0];
					Assert.Equal("&1 " + Samples, recent.Text);
					recent.PerformClick();
					Assert.Contains("XUnity.Tests", form.Field<Label>("lblAssemblyName").Text);
				}
			});
		}

		[Fact]
		public void ExplainsFileThatIsNoAssembly()
		{
			string text = Path.GetTempFileName();
			Gui.Run(() =>
			{
				var message = Gui.Answer("OK");
				using (var form = Gui.Start(text))
				{
					// A file that is no assembly brings up a message, leaves the list empty and
					// loads no sandbox.
					Assert.StartsWith("Unable to load assembly: This file is not valid .NET assembly.", message());
					Assert.Empty(form.Tests());
					Assert.Null(form.Field<object>("_sandBox"));
				}
			});
		}

		[Fact]
		public void ReportsFailuresAndSkipsSuiteThatFailedToInitialize()
		{
			Gui.Run(() =>
			{
				using (var form = Gui.Start(Samples))
				{
					form.Press("allButton");
					form.Press("runButton");
					string log = form.Log();
					Assert.Contains("Failure: 1 + 1 is not 3", log);
					Assert.Contains("Error: Exception of type System.InvalidOperationException with message \"broken on purpose\".", log);
					Assert.Contains("Critical error of type InvocationException", log);
					Assert.Contains("Initialization failed with exception ApplicationException: no database", log);
					Assert.DoesNotContain("Never Runs", log);
					// Both the failed initialisation and the failed cleanup are logged.
					Assert.Contains("Deinitialization failed with exception ApplicationException: cannot clean up", log);
					Assert.Contains("SOME TESTS FAILED: 1 failure(s), 2 error(s)", log);
				}
			});
		}

		[Fact]
		public void ReopenLoadsNewSandboxAndKeepsCheckedTests()
		{
			Gui.Run(() =>
			{
				using (var form = Gui.Start(Victim))
				{
					var list = form.Field<CheckedListBox>("checkedTestList");
					// Only index 1 is checked, and its text is kept for comparison after the
					// reopen.
					list.SetItemChecked(1, true);
					string chosen = list.Items[1].ToString();
					var sandbox = form.Field<object>("_sandBox");
					// Reopen loads a new sandbox yet restores the checked test by its text.
					form.Press("menuFileReopen");
					Assert.NotSame(sandbox, form.Field<object>("_sandBox"));
					Assert.Equal(new[] { chosen }, list.CheckedItems.Cast<object>().Select(i => i.ToString()));
					// Close clears the list, the sandbox and the assembly label, and disables
					// Reopen.
					form.Press("menuFileClose");
					Assert.Empty(form.Tests());
					Assert.Null(form.Field<object>("_sandBox"));
					Assert.Equal("", form.Field<Label>("lblAssemblyName").Text);
					Assert.False(form.Field<MenuItem>("menuFileReopen").Enabled);
				}
			});
		}

		[Fact]
		public void SavesLogAndAsksBeforeDroppingUnsavedOne()
		{
			string file = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".log");
			Gui.Run(() =>
			{
				using (var form = Gui.Start(Victim))
				{
					form.Press("allButton");
					form.Press("runButton");
					// After a run the log is unsaved, so Close asks first, and Cancel keeps the
					// assembly loaded.
					var question = Gui.Answer("Cancel");
					form.Press("menuFileClose");
					Assert.Contains("Test execution log is not saved.", question());
					Assert.NotEmpty(form.Tests());

					form.Field<SaveFileDialog>("saveFileDialog").FileName = file;
					var dialog = Gui.Answer("Save");
					form.Press("menuFileSaveLog");
					Assert.NotNull(dialog());
					Assert.Contains("ALL TESTS PASSED", File.ReadAllText(file));

					// With append on, the second run adds to the log, so the header appears twice.
					form.Press("menuOptionsAppendLog");
					form.Press("runButton");
					Assert.Equal(2, form.Log().Split('\n').Count(l => l.StartsWith("Testing assembly TestVictim")));

					// After Discard and turning append back off, Close goes through with no answer
					// prepared, and the list empties.
					form.Press("menuOptionsDiscard");
					form.Press("menuOptionsAppendLog");
					form.Press("menuFileClose");
					Assert.Empty(form.Tests());
				}
			});
		}

		[Fact]
		public void OffersReloadWhenMonitoredAssemblyChanges()
		{
			// A copy in its own temp folder is monitored, so overwriting it leaves the build
			// output untouched.
			string copy = Path.Combine(Path.GetTempPath(), "x-unity-monitor", "TestVictim.dll");
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(Victim, copy, true);
			Gui.Run(() =>
			{
				using (var form = Gui.Start(copy))
				{
					form.Press("menuOptionsMonitorChanges");
					var sandbox = form.Field<object>("_sandBox");
					// One rebuild raises several change events, yet asks only once.
					var question = Gui.Answer("Yes");
					File.Copy(Victim, copy, true);
					// Pumps messages for about 3 seconds (60 × 50 ms) so the change notice and the
					// reload prompt are handled on this thread.
					for (int i = 0; i < 60; i++)
					{
						System.Threading.Thread.Sleep(50);
						Application.DoEvents();
					}
					Assert.Contains("Currently loaded assembly has been changed.", question());
					// Answering Yes reloads the assembly into a new sandbox.
					Assert.NotSame(sandbox, form.Field<object>("_sandBox"));
				}
			});
		}

		[Fact]
		public void ShowsAboutBox()
		{
			Gui.Run(() =>
			{
				using (var form = Gui.Start())
				{
					var dialog = Gui.Answer("OK");
					form.Press("menuHelpAbout");
					Assert.Contains("Version", dialog());
					Assert.Contains("Copyright (c) 2002 GARTARO Ltd.", dialog());
				}
			});
		}

		[Fact]
		public void HomePageNamesItsAddressWhenNoBrowserStarts()
		{
			// Mono finds no browser on this machine, so the handler's own message is what shows.
			Gui.Run(() =>
			{
				using (var form = Gui.Start())
				{
					var message = Gui.Answer("OK");
					form.Press("menuHelpHomePage");
					Assert.Contains("Please navigate your browser manually to http://x-unity.example", message());
				}
			});
		}
	}
}
