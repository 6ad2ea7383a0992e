/*
 * Drives the BatchTest program end to end. Each run gets a fresh temp folder holding copies of the
 * program and its libraries, a generated config and a generated XUnitSolution file. The exit code,
 * console output and any mail files dropped under mailroot/Pickup are then collected. The tests
 * check exit codes (0 all passed, 1 test failures, 2 configuration or build problems, 4 missing
 * target) and who is mailed about what. They also cover SourceSafe get and labeling, validation of
 * arguments and settings, and how BuildResult reads a build log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Gartaro.XUnity.Runtime;
using Xunit;

namespace XUnity.Tests
{
	public class BatchTestTests
	{
		/// <summary>
		/// Four levels above the test output folder is taken as the repository root, which holds
		/// the sample solution and the BatchTest project.
		/// </summary>
		static readonly string Root = Path.GetFullPath(Path.Combine(Programs.Dir, "..", "..", "..", ".."));
		/// <summary>
		/// This developer list is spliced into each solution file; only the first developer is
		/// project leader, so leader mails go to that address.
		/// </summary>
		const string Developers = @"<Developers>
			<Developer NickName='Petrov' FullName='Ivan Petrov' EMail='petrov@example.com' ProjectLeader='true' />
			<Developer NickName='Smith' FullName='John Smith' EMail='smith@example.com' /></Developers>";

		/// <summary>
		/// Runs BatchTest from a folder of its own, with its settings and an XUnitSolution file
		/// that builds the sample solution and tests the given assemblies.
		/// </summary>
		static (int ExitCode, string Output, string[] Mails, string Dir) BatchTest(string targets, string attributes = "",
			string severity = "All", string target = "Console", string devenv = null, string body = Developers, string args = "solution.xml",
			string path = null, string solutionFile = "Gartaro.XUnity.BatchTest/Samples.sln")
		{
			// A unique folder per run keeps the config, mail pickup and outputs of separate runs
			// apart.
			string dir = Path.Combine(Path.GetTempPath(), "batchtest-" + Guid.NewGuid());
			Directory.CreateDirectory(dir);
			// A .NET program reads its .exe.config from beside the executable, so the program and
			// the libraries it loads are copied together into the run folder.
			foreach (string file in new[] { "BatchTest.exe", "XUnity-Runtime.dll", "Gartaro.XUnity.UnitTestDevelopmentKit.dll", "CDONTS.dll", "SourceSafeTypeLib.dll" })
				File.Copy(Programs.PathOf(file), Path.Combine(dir, file));
			// A null devenv picks the default compiler path under Root, while an empty string is
			// written through unchanged, which the empty-setting check relies on.
			File.WriteAllText(Path.Combine(dir, "BatchTest.exe.config"), $@"<configuration><appSettings>
				<add key='DevelopmentEnvironmentPath' value='{devenv ?? Path.Combine(Root, "stubs", "devenv", "devenv")}' />
				<add key='SendMailFrom' value='x-unity@example.com' />
				<add key='LogSeverity' value='{severity}' />
				<add key='LogTarget' value='{target}' /></appSettings></configuration>");
			// attributes lands inside the root element and body before TestTargets; targets is
			// split on commas into one TestTarget each, so an empty string still yields one
			// TestTarget with an empty RelativePath.
			File.WriteAllText(Path.Combine(dir, "solution.xml"), $@"<XUnitSolution xmlns='urn:gartaro.com.ua:x-unity' ReadableName='Samples'
				Path='{path ?? Root}' SolutionFile='{solutionFile}' Configuration='Debug' {attributes}>{body}
				<TestTargets>{string.Concat(targets.Split(',').Select(t => $"<TestTarget RelativePath='{t}' />"))}</TestTargets></XUnitSolution>");
			// The working directory is the run folder, so the relative solution.xml argument
			// resolves there.
			var (exitCode, output) = Programs.Run(Path.Combine(dir, "BatchTest.exe"), args, dir);
			string pickup = Path.Combine(dir, "mailroot", "Pickup");
			// Mail is looked for but not required; with no pickup folder the array is empty.
			string[] mails = Directory.Exists(pickup) ? Directory.GetFiles(pickup).Select(File.ReadAllText).ToArray() : new string[0];
			return (exitCode, output, mails, dir);
		}

		/// <summary>
		/// Single throws when no mail or more than one mail matches both recipient and subject
		/// start, so each call also asserts there is exactly one.
		/// </summary>
		static string MailTo(string[] mails, string address, string subject) =>
			mails.Single(m => m.Contains("To: " + address) && m.Contains("Subject: " + subject));

		[Fact]
		public void RunsShippedSampleFromProjectRoot()
		{
			// Runs the built program in place from the project root against the shipped sample
			// file, with its own config rather than one written by the helper.
			var (exitCode, output) = Programs.Run(Path.Combine(Root, "Gartaro.XUnity.BatchTest", "bin", "Debug", "net48", "BatchTest.exe"),
				"Gartaro.XUnity.BatchTest/Sample.xunit.xml", Root);
			Assert.Contains("Skipping SourceSafe \"Get latest version\" operation", output);
			Assert.Contains("Compiled solution Gartaro.XUnity.BatchTest/Samples.sln", output);
			Assert.Contains("All tests were executed", output);
			Assert.Equal(0, exitCode);
		}

		[Fact]
		public void MailsFailuresToTheirDevelopersAndSuiteFailuresToLeaders()
		{
			// Exit code 1 means the tests ran but some failed.
			var run = BatchTest(Programs.PathOf("XUnity.Tests.dll"));
			Assert.Equal(1, run.ExitCode);
			// A test failure is mailed to the developer named on that test, and the subject
			// carries the readable project name.
			Assert.Contains("Failure: 1 + 1 is not 3", MailTo(run.Mails, "petrov@example.com", "X-Unity: Test Failed (Project \"Samples\")"));
			Assert.Contains("Error: Exception of type System.InvalidOperationException with message \"broken on purpose\"",
				MailTo(run.Mails, "smith@example.com", "X-Unity: Test Failed"));
			// A developer name missing from the list is only logged, and no mail is sent for that
			// test.
			Assert.Contains("Unable to resolve e-mail address for developer name \"Nobody\" for test case \"Takes Parameter\"", run.Output);
			var suiteMails = run.Mails.Where(m => m.Contains("Subject: X-Unity: Suite Initialization/Uninitialization failed")).ToArray();
			// Two mails, one for the failed initialisation and one for the failed cleanup, are
			// both addressed to the project leader.
			Assert.Equal(2, suiteMails.Length);
			Assert.All(suiteMails, m => Assert.Contains("To: petrov@example.com", m));
			Assert.Contains(suiteMails, m => m.Contains("Initialization/uninitialization failed: no database"));
		}

		[Fact]
		public void MailsLeadersAboutMissingTargetAndLogsOnlyErrorsWhenAsked()
		{
			// One target exists and one is missing, which ends the run with code 4.
			var run = BatchTest("Gartaro.XUnity.TestVictim/bin/Debug/net48/TestVictim.dll,missing/Gone.dll", severity: "Errors");
			Assert.Equal(4, run.ExitCode);
			// With severity Errors, the whole console output is this single line.
			Assert.Equal("Missing test target missing/Gone.dll", run.Output.Trim());
			Assert.Contains("with file name missing/Gone.dll does not exist", MailTo(run.Mails, "petrov@example.com", "X-Unity: Missing test target"));
			// The existing target passes, so the missing-target mail is the only one.
			Assert.Single(run.Mails);
		}

		[Fact]
		public void MailsLeadersTheLogOfFailedBuild()
		{
			// A file that is no solution makes the build fail with code 2 before any test runs.
			var run = BatchTest("", solutionFile: "README.md");
			Assert.Equal(2, run.ExitCode);
			Assert.Contains("Solution build failed.", run.Output);
			string mail = MailTo(run.Mails, "petrov@example.com", "X-Unity: Build Failed (Project \"Samples\")");
			// The build log goes along as an attachment.
			Assert.Contains("name=\"build log.txt\"", mail);
			Assert.Single(run.Mails);
		}

		[Fact]
		public void GetsFromSourceSafeAndLabelsOnlyInsideTheLabelingWindow()
		{
			// A folder with srcsafe.ini is the SourceSafe database, and its Samples subfolder is
			// the project $/Samples that is fetched into local.
			string database = Path.Combine(Path.GetTempPath(), "vss-" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(database, "Samples", "docs"));
			File.WriteAllText(Path.Combine(database, "srcsafe.ini"), "");
			File.WriteAllText(Path.Combine(database, "Samples", "docs", "notes.txt"), "from SourceSafe");
			string local = Path.Combine(database, "work"), labels = Path.Combine(database, "Samples", "labels.txt");
			string vss = $"VSSIniFile='{database}/srcsafe.ini' VSSUserName='build' VSSProject='$/Samples'";
			// The s format writes a sortable date-time with no offset, and both bounds are filled
			// in per run.
			string labeling = "<Labeling Label='v1' Comment='nightly' LabelingAllowedFrom='{0:s}' LabelingAllowedTo='{1:s}' />";
			string solution = Path.Combine(Root, "Gartaro.XUnity.BatchTest", "Samples.sln");

			// The window runs from an hour ago to an hour ahead and so contains now; labeling runs
			// and appends a tab-separated label and comment line.
			var inside = BatchTest(Programs.PathOf("TestVictim.dll"), vss, path: local, solutionFile: solution,
				body: Developers + string.Format(labeling, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1)));
			Assert.Equal(0, inside.ExitCode);
			Assert.Contains("Got project $/Samples from SourceSafe", inside.Output);
			Assert.Equal("from SourceSafe", File.ReadAllText(Path.Combine(local, "docs", "notes.txt")));
			Assert.Contains("Labeled project $/Samples with label v1", inside.Output);
			Assert.Equal("v1\tnightly", File.ReadAllText(labels).Trim());

			var outside = BatchTest(Programs.PathOf("TestVictim.dll"), vss, path: local, solutionFile: solution,
				body: Developers + string.Format(labeling, DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-1)));
			Assert.Contains("Skipping SourceSafe \"Label\" operation", outside.Output);
			// The labels file still has only the line from the first run.
			Assert.Single(File.ReadAllLines(labels));
		}

		[Fact]
		public void RejectsUnusableArgumentsAndSettings()
		{
			string events = Path.Combine(Path.GetTempPath(), "events-" + Guid.NewGuid());
			// Mono's event log is pointed at a temporary local store, so the EventLog target
			// writes files that can be read back.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + events);
			try
			{
				// With no arguments the exit code is 2, and the usage text goes to the event log
				// rather than the console.
				Assert.Equal(2, BatchTest("", target: "EventLog", args: "").ExitCode);
			}
			finally
			{
				// Reset in finally, because child processes started later inherit this process's
				// environment.
				Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
			}
			Assert.Contains("USAGE: BatchTest.exe <solution configuration XML file>",
				string.Concat(Directory.GetFiles(events, "*", SearchOption.AllDirectories).Select(File.ReadAllText)));

			var empty = BatchTest("", devenv: "");
			Assert.Equal(2, empty.ExitCode);
			Assert.Contains("Cannot start X-Unity Batch Build due to configuration error: DevelopmentEnvironmentPath cannot be empty", empty.Output);

			var absent = BatchTest("", devenv: "/nonexistent/devenv");
			Assert.Equal(2, absent.ExitCode);
			Assert.Contains("Unable to launch the compiler at path /nonexistent/devenv", absent.Output);

			var noSolution = BatchTest("", solutionFile: "missing.sln");
			Assert.Equal(2, noSolution.ExitCode);
			// A relative SolutionFile is resolved against the solution Path, here Root.
			Assert.Contains("Solution file not found: " + Path.Combine(Root, "missing.sln"), noSolution.Output);
		}

		[Fact]
		public void BuildLogSummaryLineDecidesSuccess()
		{
			string log = Path.GetTempFileName();
			// The summary line decides the result: "1 failed" makes Succeeded false. Each error
			// line is kept as one BuildError message.
			File.WriteAllText(log, "Calc.cs(3,9): error CS1002: ; expected\nBuild: 0 succeeded, 1 failed, 0 skipped\n");
			var failed = new BuildResult(log);
			Assert.False(failed.Succeeded);
			Assert.Equal(new[] { "Calc.cs(3,9): error CS1002: ; expected" }, failed.Errors.Cast<BuildError>().Select(e => e.Message));

			// "0 failed" means success, even with a skipped project.
			File.WriteAllText(log, "Build: 2 succeeded, 0 failed, 1 skipped\n");
			Assert.True(new BuildResult(log).Succeeded);

			// A log with no summary line cannot be parsed and throws FormatException.
			File.WriteAllText(log, "devenv crashed\n");
			Assert.Throws<FormatException>(() => new BuildResult(log));
		}
	}
}
