using System;
using Gartaro.XUnity.UnitTestDevelopmentKit;

namespace Gartaro.XUnity.Runtime
{
	/// <summary>
	/// Runs every test of an assembly and reports each step through events
	/// </summary>
	public class TestLauncher
	{
		#region Delegates and event arguments
		public delegate void SuiteExecutingDelegate(string suiteName);
		public delegate void SuiteInitializingDelegate(string suiteName);
		public delegate void SuiteInitializedDelegate(SuiteInitalizationEventArgs e);
		public delegate void SuiteDeinitializingDelegate(string suiteName);
		public delegate void SuiteDeinitializedDelegate(SuiteInitalizationEventArgs e);
		public delegate void TestRunningDelegate(TestRunningEventArgs e);
		public delegate void TestRanOKDelegate(TestRanEventArgs e);
		public delegate void TestFailedDelegate(TestRanEventArgs e);
		public delegate void TestRaisedErrorDelegate(TestRanEventArgs e);
		public delegate void TestRaisedCriticalErrorDelegate(TestRanEventArgs e);
		public delegate void TestTraceDelegate(string message);

		/// <summary>
		/// Result of a suite initialization or deinitialization
		/// </summary>
		public class SuiteInitalizationEventArgs : EventArgs
		{
			public readonly string SuiteName;
			/// <summary>
			/// Exception raised by the step, or null when it succeeded
			/// </summary>
			public readonly Exception ExceptionRaised;
			/// <summary>
			/// True when the step failed with other than the kit's own exception
			/// </summary>
			public readonly bool CriticalError;

			public SuiteInitalizationEventArgs(string suiteName, Exception raised, bool criticalError)
			{
				SuiteName = suiteName;
				ExceptionRaised = raised;
				CriticalError = criticalError;
			}

			public bool Succeeded
			{
				get { return ExceptionRaised == null; }
			}
		}

		/// <summary>
		/// Test about to run
		/// </summary>
		public class TestRunningEventArgs : EventArgs
		{
			public readonly string SuiteName;
			public readonly string TestName;
			public readonly string DeveloperName;

			public TestRunningEventArgs(string suiteName, TestInstance test)
			{
				SuiteName = suiteName;
				TestName = test.TestName;
				DeveloperName = test.DeveloperName;
			}
		}

		/// <summary>
		/// Test that has run, with its outcome
		/// </summary>
		public class TestRanEventArgs : TestRunningEventArgs
		{
			public enum Outcomes
			{
				Passed,
				Failed,
				Error,
				CriticalError,
			}

			public readonly Outcomes Outcome;
			/// <summary>
			/// Exception raised by the test, or null when it passed
			/// </summary>
			public readonly Exception RaisedException;

			public TestRanEventArgs(string suiteName, TestInstance test, Outcomes outcome, Exception raised)
				: base(suiteName, test)
			{
				Outcome = outcome;
				RaisedException = raised;
			}
		}
		#endregion

		#region Events
		public event SuiteExecutingDelegate SuiteExecuting;
		public event SuiteInitializingDelegate SuiteInitializing;
		public event SuiteInitializedDelegate SuiteInitialized;
		public event SuiteDeinitializingDelegate SuiteDeinitializing;
		public event SuiteDeinitializedDelegate SuiteDeinitialized;
		public event TestRunningDelegate TestRunning;
		public event TestRanOKDelegate TestRanOK;
		public event TestFailedDelegate TestFailed;
		public event TestRaisedErrorDelegate TestRaisedError;
		public event TestRaisedCriticalErrorDelegate TestRaisedCriticalError;
		public event TestTraceDelegate TestTraceOutput;
		#endregion

		/// <summary>
		/// Locator whose suites are run
		/// </summary>
		protected AssemblyTestLocator _locator;

		public TestLauncher(AssemblyTestLocator locator)
		{
			_locator = locator;
		}

		/// <summary>
		/// Runs all suites of the assembly. A suite that fails to initialize runs no tests and is
		/// not deinitialized.
		/// </summary>
		public void RunAll()
		{
			foreach (TestSuiteInstance suite in _locator.TestSuites) {
				string name = suite.Name;
				if (SuiteExecuting != null)
					SuiteExecuting(name);
				if (SuiteInitializing != null)
					SuiteInitializing(name);
				SuiteInitalizationEventArgs init = RunSuiteStep(name, true, suite);
				if (SuiteInitialized != null)
					SuiteInitialized(init);
				if (!init.Succeeded)
					continue;

				foreach (TestInstance test in suite.Tests)
					RunTest(name, test);

				if (SuiteDeinitializing != null)
					SuiteDeinitializing(name);
				SuiteInitalizationEventArgs deinit = RunSuiteStep(name, false, suite);
				if (SuiteDeinitialized != null)
					SuiteDeinitialized(deinit);
			}
		}

		/// <summary>
		/// Initializes or deinitializes a suite and tells how it went
		/// </summary>
		protected SuiteInitalizationEventArgs RunSuiteStep(string name, bool initialize, TestSuiteInstance suite)
		{
			try {
				if (initialize)
					suite.Initialize();
				else
					suite.Deinitialize();
				return new SuiteInitalizationEventArgs(name, null, false);
			}
			catch (Exception e) {
				// Only the kit's own exception for the step is an ordinary failure.
				bool expected = initialize ? e is InitializationException : e is DeinitializationException;
				return new SuiteInitalizationEventArgs(name, e, !expected);
			}
		}

		/// <summary>
		/// Runs one test and raises exactly one outcome event for it
		/// </summary>
		protected void RunTest(string suiteName, TestInstance test)
		{
			if (TestRunning != null)
				TestRunning(new TestRunningEventArgs(suiteName, test));

			TestRanEventArgs.Outcomes outcome = TestRanEventArgs.Outcomes.Passed;
			Exception raised = null;
			TestInstance.TraceDelegate trace = new TestInstance.TraceDelegate(OnTrace);
			test.TraceMessage += trace;
			try {
				test.Run();
			}
			catch (AssertionFailedException e) {
				outcome = TestRanEventArgs.Outcomes.Failed;
				raised = e;
			}
			catch (ExecutionException e) {
				outcome = TestRanEventArgs.Outcomes.Error;
				raised = e;
			}
			catch (Exception e) {
				outcome = TestRanEventArgs.Outcomes.CriticalError;
				raised = e;
			}
			finally {
				test.TraceMessage -= trace;
			}

			TestRanEventArgs args = new TestRanEventArgs(suiteName, test, outcome, raised);
			switch (outcome) {
				case TestRanEventArgs.Outcomes.Passed:
					if (TestRanOK != null)
						TestRanOK(args);
					break;
				case TestRanEventArgs.Outcomes.Failed:
					if (TestFailed != null)
						TestFailed(args);
					break;
				case TestRanEventArgs.Outcomes.Error:
					if (TestRaisedError != null)
						TestRaisedError(args);
					break;
				default:
					if (TestRaisedCriticalError != null)
						TestRaisedCriticalError(args);
					break;
			}
		}

		/// <summary>
		/// Forwards trace output of the running test
		/// </summary>
		protected void OnTrace(string message)
		{
			if (TestTraceOutput != null)
				TestTraceOutput(message);
		}
	}
}
