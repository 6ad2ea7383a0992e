using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

using CDONTS;

using Gartaro.XUnity.Runtime;

namespace Gartaro.XUnity.BatchTest
{
	/// <summary>
	/// Modified ErrorLevels enum that indicates the errors a Solution can return.
	/// </summary>
	internal enum ErrorLevels
	{
		/// <summary>
		/// These values are the process exit codes; scripts that check the code depend on their
		/// order.
		/// </summary>
		OK = 0,
		TestsFailed,
		CriticalError,
		LicensingError,
		NonCriticalError,
	}

	/// <summary>
	/// Testing result bundle returned by Solution.Test. Acts as a quad; all fields/values are
	/// readonly and publicly accessible.
	/// </summary>
	public struct TestingResult
	{
		/// <summary>
		/// Constructor method, initializes a new TestingResult quad.
		/// </summary>
		/// <param name="missingTargets">Missing test targets</param>
		/// <param name="testsExecuted">Tests executed</param>
		/// <param name="allPassed">True if all of 1...n in testsExecuted passed</param>
		public TestingResult(int missingTargets, int testsExecuted, bool allPassed)
		{
			MissingTargets = missingTargets;
			TestsExecuted = testsExecuted;
			AllTestsPassed = allPassed;
		}

		/// <summary>
		/// Missing test target assemblies
		/// </summary>
		public readonly int MissingTargets;
		/// <summary>
		/// Tests executed
		/// </summary>
		public readonly int TestsExecuted;
		/// <summary>
		/// True iff all tests passed (including zero run tests)
		/// </summary>
		public readonly bool AllTestsPassed;
	}

	/// <summary>
	/// Solution class
	/// </summary>
	public class Solution
	{
		private SolutionConfiguration _solutionConfiguration;
		private AppConfiguration _appConfiguration;
		private LogTarget _logTarget;
        
		/// <summary>
		/// Variables used in Test()
		/// </summary>
		private bool _allTestsSucceeded;
		private int _testsRunCount;
		private int _targetsMissing;

		/// <summary>
		/// Creates a new Solution instance
		/// </summary>
		/// <param name="appConfiguration">Application configuration</param>
		/// <param name="solutionXMLFile">XML file (XUnitSolution format) make up the solution completely</param>
		/// <param name="logTarget">Logging target</param>
		public Solution(AppConfiguration appConfiguration, string solutionXMLFile, LogTarget logTarget)
		{
			_appConfiguration = appConfiguration;
			_logTarget = logTarget;

			// Load errors of any type are logged and rethrown as InvalidOperationException, which
			// Main turns into CriticalError.
			try
			{
				_solutionConfiguration = SolutionConfiguration.Load(solutionXMLFile);
			}
			catch (Exception e)
			{
				string errorMessage = string.Format("Cannot load solution file {0}: {1}", solutionXMLFile, e.Message);
				logTarget.WriteMessage(errorMessage, LogTarget.MessageType.Error);
				throw new InvalidOperationException(errorMessage, e);
			}
		}

		/// <summary>
		/// Creates a new SourceSafeHelper object for the solution
		/// </summary>
		/// <returns>An SourceSafeHelper instance</returns>
		private SourceSafeHelper CreateVSSHelper()
		{
			return new SourceSafeHelper(_solutionConfiguration.VSSIniFile,
				_solutionConfiguration.VSSUserName, _solutionConfiguration.VSSPassword);
		}

		/// <summary>
		/// Performs the "Get latest version" operation on a Visual SourceSafe project,
		/// exports/replaces the local copy.
		/// </summary>
		public void GetLatestVersion()
		{
			bool result = false;

			try
			{
				SourceSafeHelper vssHelper = CreateVSSHelper();
				result = vssHelper.GetProject(_solutionConfiguration.VSSProject,
					_solutionConfiguration.Path, true,
					_solutionConfiguration.VSSOverrideWorkingFolders);
			}
			catch (COMException ex)
			{
				string errorMessage = string.Format("Failed to access SourceSafe to get project {0}: {1}",
					_solutionConfiguration.VSSProject, ex.Message);
				_logTarget.WriteMessage(errorMessage, LogTarget.MessageType.Error);
				throw new InvalidOperationException(errorMessage, ex);
			}

			if (result)
			{
				_logTarget.WriteMessage(string.Format("Got project {0} from SourceSafe",
					_solutionConfiguration.VSSProject), LogTarget.MessageType.Information);
			}
			else
			{
				_logTarget.WriteMessage("Skipping SourceSafe \"Get latest version\" operation",
					LogTarget.MessageType.Information);
			}
		}

		/// <summary>
		/// Performs the solution build using the CompilerHelper class.
		/// </summary>
		public void Build()
		{
			CompilerHelper compiler = new CompilerHelper(_appConfiguration.DevelopmentEnvironmentPath);
			// GetTempFileName creates an empty file right away. It stays only after a build that
			// ran and failed, because it has already been attached to the mails.
			string buildLogFile = Path.GetTempFileName();

			try
			{
				compiler.BuildSolution(Path.Combine(_solutionConfiguration.Path, _solutionConfiguration.SolutionFile),
					_solutionConfiguration.Configuration, buildLogFile);
			}
			catch (Win32Exception ex)
			{
				string errorMessage = string.Format("Unable to launch the compiler at path {0}: {1}",
					_appConfiguration.DevelopmentEnvironmentPath, ex.Message);
				_logTarget.WriteMessage(errorMessage, LogTarget.MessageType.Error);
				File.Delete(buildLogFile);
				throw new InvalidOperationException(errorMessage, ex);
			}
			catch (FileNotFoundException ex)
			{
				string errorMessage = string.Format("Solution file not found: {0}", ex.FileName);
				_logTarget.WriteMessage(errorMessage, LogTarget.MessageType.Error);
				File.Delete(buildLogFile);
				throw new InvalidOperationException(errorMessage, ex);
			}

			BuildResult result = null;

			// Analyze the build log and obtain the number of build failures:
			try
			{
				result = new BuildResult(buildLogFile);
			}
			catch (FormatException ex)
			{
				_logTarget.WriteMessage(string.Format("Could not analyze build log file: {0}", ex.Message),
					LogTarget.MessageType.Error);
                
				// Notify for failed build - we treat this as a fatal exception and abort everything
				foreach (Developer d in _solutionConfiguration.Developers)
				{
					try
					{
						FailedBuildNotification notification = new FailedBuildNotification(_appConfiguration,
							d, _solutionConfiguration.ReadableName, buildLogFile);
						notification.Send(CdoImportance.CdoHigh);
					}
					catch (COMException cx)
					{
						string errorMessage = string.Format("Failed to send mail to \"{0}\" <{1}>: {2}",
							d.FullName, d.EMail, cx.Message);
						_logTarget.WriteMessage(errorMessage, LogTarget.MessageType.Error);
						// The first failed send stops the loop, so later developers are not
						// notified.
						throw new InvalidOperationException(errorMessage, cx);
					}
				}

				throw new InvalidOperationException("Automated build failed");
			}

			_logTarget.WriteMessage(string.Format("Compiled solution {0}",
				_solutionConfiguration.SolutionFile), LogTarget.MessageType.Information);
                        
			// Check result condition - handle build failure
			if (!result.Succeeded)
			{
				// Notify for failed build - we treat this as a fatal exception and abort everything
				foreach (Developer d in _solutionConfiguration.Developers)
				{
					try {
						FailedBuildNotification notification = new FailedBuildNotification(_appConfiguration,
							d, _solutionConfiguration.ReadableName, buildLogFile);
						notification.Send(CdoImportance.CdoHigh);
					}
					catch (COMException cx)
					{
						string errorMessage = string.Format("Failed to send mail to \"{0}\" <{1}>: {2}",
							d.FullName, d.EMail, cx.Message);
						_logTarget.WriteMessage(errorMessage, LogTarget.MessageType.Error);
						throw new InvalidOperationException(errorMessage, cx);
					}
				}

				_logTarget.WriteMessage("Solution build failed.", LogTarget.MessageType.Error);
				throw new InvalidOperationException("Automated build failed");
			}

			// Delete build log file
			File.Delete(buildLogFile);
		}

		/// <summary>
		/// Runs all assemblies in the current solution
		/// </summary>
		public TestingResult Test()
		{
			// The counters are reset for each call; the event handlers update them during RunAll.
			_allTestsSucceeded = true;
			_testsRunCount = 0;
			_targetsMissing = 0;

			foreach (TestTarget testTarget in _solutionConfiguration.TestTargets)
			{
				try
				{
					// Check existence of test target assembly first:
					if (!File.Exists(Path.Combine(_solutionConfiguration.Path, testTarget.RelativePath)))
					{
						_targetsMissing++;
						_logTarget.WriteMessage(string.Format("Missing test target {0}",
							testTarget.RelativePath), LogTarget.MessageType.Error);

						// Notify for missing target
						foreach (Developer d in _solutionConfiguration.Developers)
						{
							MissingTestTargetNotification notification =
								new MissingTestTargetNotification(_appConfiguration,
								d, _solutionConfiguration.ReadableName, testTarget.RelativePath);
							// A mail COM error here is caught by the outer catch and aborts all
							// remaining targets.
							notification.Send(CdoImportance.CdoHigh);
						}

						continue;
					}

					AssemblyTestLocator locator = new AssemblyTestLocator(Path.Combine(_solutionConfiguration.Path,
						testTarget.RelativePath));

					TestLauncher launcher = new TestLauncher(locator);

					// Wire events - most mail notifications happen in event handlers
					launcher.TestRunning += new TestLauncher.TestRunningDelegate(this.TestRunningHandler);
					launcher.TestFailed += new TestLauncher.TestFailedDelegate(this.TestFailedHandler);
					// Errors and critical errors share the failure handler, which tells them apart
					// by Outcome.
					launcher.TestRaisedError += new TestLauncher.TestRaisedErrorDelegate(this.TestFailedHandler);
					launcher.TestRaisedCriticalError += new TestLauncher.TestRaisedCriticalErrorDelegate(this.TestFailedHandler);
					// Both init and deinit events fire on success too; the handler returns early
					// unless the step failed.
					launcher.SuiteInitialized += new TestLauncher.SuiteInitializedDelegate(this.SuiteInitializationFailureHandler);
					launcher.SuiteDeinitialized += new TestLauncher.SuiteDeinitializedDelegate(this.SuiteInitializationFailureHandler);

					launcher.RunAll();
				}
				catch (Exception e)
				{
					string errorMessage = string.Format("Automated testing failed unexpectedly with exception " +
						"of type {0}: {1}", e.GetType().Name, e.Message);
					_logTarget.WriteMessage(errorMessage, LogTarget.MessageType.Error);
					throw new InvalidOperationException(errorMessage, e);
				}
			}

			if (_testsRunCount > 0)
			{
				_logTarget.WriteMessage("All tests were executed", LogTarget.MessageType.Information);
			}
			else
			{
				_logTarget.WriteMessage("No tests were executed", LogTarget.MessageType.Information);
			}

			return (new TestingResult(_targetsMissing, _testsRunCount, _allTestsSucceeded));
		}

		/// <summary>
		/// Labels the VSS project with the configured label.
		/// </summary>
		public void Label()
		{
			// Label the VSS project using LabelSettings object given in the configuration file:
			LabelSettings labelSettings = _solutionConfiguration.Labeling;

			if (null != labelSettings)
			{
				// Check whether we are currently in the labeling period:
				DateTime now = DateTime.Now;

				// The window is inclusive at both ends and uses local time. Without label
				// settings, Label does nothing and logs nothing.
				if (labelSettings.LabelingAllowedFrom <= now && now <= labelSettings.LabelingAllowedTo)
				{
					SourceSafeHelper vssHelper = CreateVSSHelper();
					// A false result from LabelProject is not logged.
					if (vssHelper.LabelProject(_solutionConfiguration.VSSProject,
						labelSettings.Label, labelSettings.Comment))
					{
						_logTarget.WriteMessage(string.Format("Labeled project {0} with label {1}",
							_solutionConfiguration.VSSProject, labelSettings.Label), LogTarget.MessageType.Information);
					}
				}
				else
				{
					_logTarget.WriteMessage("Skipping SourceSafe \"Label\" operation", LogTarget.MessageType.Warning);
					return;
				}
			}
		}

		/// <summary>
		/// Executed whenever a test is about to run
		/// </summary>
		/// <param name="e">TestRunningEventArgs instance</param>
		protected void TestRunningHandler(TestLauncher.TestRunningEventArgs e)
		{
			_testsRunCount++;
		}

		/// <summary>
		/// Executed whenever a test fails
		/// </summary>
		/// <param name="e">TestRanEventArgs instance</param>
		protected void TestFailedHandler(TestLauncher.TestRanEventArgs e)
		{
			_allTestsSucceeded = false;

			// Determine the developer's e-mail address
			Developer d = _solutionConfiguration.LookupDeveloperByNickName(e.DeveloperName);

			// An unknown nickname still counts as a failure, but it is only logged and no mail is
			// sent.
			if (null != d)
			{
				// Construct error message:
				string failureType = string.Empty;
				switch (e.Outcome)
				{
					case TestLauncher.TestRanEventArgs.Outcomes.Failed:
						failureType = "Failure: ";
						break;
					case TestLauncher.TestRanEventArgs.Outcomes.Error:
						failureType = "Error: ";
						break;
					case TestLauncher.TestRanEventArgs.Outcomes.CriticalError:
						failureType = "Critical error: ";
						break;
				}
                
				// Concatenate description:
				if (TestLauncher.TestRanEventArgs.Outcomes.Error == e.Outcome ||
					TestLauncher.TestRanEventArgs.Outcomes.CriticalError == e.Outcome)
				{
					// For Error and CriticalError, the exception type is read from InnerException,
					// so that exception must be set for these outcomes.
					failureType += string.Format("Exception of type {0} with message \"{1}\"",
						e.RaisedException.InnerException.GetType().FullName,
						e.RaisedException.Message);
				}
				else
				{
					failureType += e.RaisedException.Message;
				}

				FailedTestNotification notification = new FailedTestNotification(_appConfiguration,
					d, _solutionConfiguration.ReadableName, e.TestName, failureType);
				notification.Send(CdoImportance.CdoNormal);
			}
			else
			{
				// Cannot find developer:
				_logTarget.WriteMessage(string.Format("Unable to resolve e-mail address for " +
					"developer name \"{0}\" for test case \"{1}\" from suite \"{2}\"",
					e.DeveloperName, e.TestName, e.SuiteName), LogTarget.MessageType.Error);
			}
		}

		/// <summary>
		/// Executed whenever a suite initialization or uninitialization (Init() or Deinit()) fails
		/// with a test or a critical error.
		/// </summary>
		/// <param name="e">SuiteInitalizationEventArgs instance</param>
		protected void SuiteInitializationFailureHandler(TestLauncher.SuiteInitalizationEventArgs e)
		{
			if (e.Succeeded)
				return;

			_allTestsSucceeded = false;

			// Construct error message:
			string failureType = string.Empty;

			if (e.CriticalError)
			{
				failureType = "Critical error occured: ";
			}
			else
			{
				failureType = "Initialization/uninitialization failed: ";
			}

			// Concatenate description:
			failureType += e.ExceptionRaised.Message;

			// Every developer is passed in, and the notification's own recipient check narrows
			// this to project leaders.
			foreach (Developer d in _solutionConfiguration.Developers)
			{
				FailedInitializationNotification notification =
					new FailedInitializationNotification(_appConfiguration,
					d, _solutionConfiguration.ReadableName, e.SuiteName, failureType);
				notification.Send(CdoImportance.CdoHigh);
			}
		}
	}
}
