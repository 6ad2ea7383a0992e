/*
 * Runs TestLauncher over the sample suites in this assembly and turns each launcher event into a
 * short text line. The whole sequence is compared at once: one outcome event per test, and cleanup
 * events only for suites whose initialisation succeeded.
 */
using System.Collections.Generic;
using System.Reflection;
using Gartaro.XUnity.Runtime;
using Gartaro.XUnity.UnitTestDevelopmentKit;
using Xunit;

namespace XUnity.Tests
{
	public class TestLauncherTests
	{
		/// <summary>
		/// Runs the sample suites of this assembly and writes one line an event.
		/// </summary>
		static List<string> RunSamples()
		{
			var log = new List<string>();
			var launcher = new TestLauncher(new AssemblyTestLocator(typeof(TestLauncherTests).Assembly.Location));
			// The namespace prefix is cut so the expected list holds bare suite names.
			launcher.SuiteExecuting += name => log.Add("suite " + name.Replace("XUnity.Tests.Samples.", ""));
			launcher.SuiteInitialized += e => log.Add($"init {e.Succeeded} {e.CriticalError}");
			launcher.SuiteDeinitializing += name => log.Add("deinit");
			launcher.SuiteDeinitialized += e => log.Add($"deinit {e.Succeeded} {e.CriticalError}");
			launcher.TestRunning += e => log.Add("run " + e.TestName);
			launcher.TestTraceOutput += message => log.Add("trace " + message);
			launcher.TestRanOK += e => log.Add("ok");
			// Failures carry the assertion exception itself, while ordinary errors wrap the thrown
			// exception as InnerException.
			launcher.TestFailed += e => log.Add($"failed {e.Outcome} {e.RaisedException.GetType().Name} {e.DeveloperName}");
			launcher.TestRaisedError += e => log.Add($"error {e.Outcome} {e.RaisedException.InnerException.GetType().Name}");
			// Critical errors carry an InvocationException wrapping the reflection error.
			launcher.TestRaisedCriticalError += e => log.Add($"critical {e.Outcome} {e.RaisedException.GetType().Name} {e.RaisedException.InnerException.GetType().Name}");
			launcher.RunAll();
			return log;
		}

		[Fact]
		public void RaisesOneOutcomeForEachTestAndSkipsSuitesThatFailedToInitialize()
		{
			// BrokenInitSuite shows no tests and no deinit events, while BrokenDeinitSuite's
			// failed cleanup is reported as Succeeded false but not critical.
			Assert.Equal(new[] {
				"suite BrokenDeinitSuite", "init True False", "run Passes", "ok", "deinit", "deinit False False",
				"suite BrokenInitSuite", "init False False",
				"suite FailingSuite", "init True False", "run Wrong Sum", "trace checking the sum",
				"failed Failed AssertionFailedException Petrov", "deinit", "deinit True False",
				"suite ParameterSuite", "init True False", "run Takes Parameter",
				"critical CriticalError InvocationException TargetParameterCountException", "deinit", "deinit True False",
				"suite ThrowingSuite", "init True False", "run Throws", "error Error InvalidOperationException", "deinit", "deinit True False",
				"suite UntracedSuite", "init True False", "run Untraced", "ok", "deinit", "deinit True False",
			}, RunSamples());
		}

		[Fact]
		public void LoadsOnlyDotNetAssemblies()
		{
			string notAssembly = System.IO.Path.GetTempFileName();
			// A text file is rejected when the locator is constructed.
			Assert.Throws<System.BadImageFormatException>(() => new AssemblyTestLocator(notAssembly));
		}
	}
}
