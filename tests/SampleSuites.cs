using System;
using Gartaro.XUnity.UnitTestDevelopmentKit;

// Test data: suites whose tests fail in each of the ways the runtime tells apart.
namespace XUnity.Tests.Samples
{
	public class FailingSuite : TestSuite
	{
		[TestCase("Wrong Sum", "Petrov")]
		private void WrongSum()
		{
			Trace("checking the sum");
			Assert(1 + 1 == 3, "1 + 1 is not 3");
		}
	}

	public class ThrowingSuite : TestSuite
	{
		[TestCase("Throws", "Smith")]
		public void Throws()
		{
			throw new InvalidOperationException("broken on purpose");
		}
	}

	public class ParameterSuite : TestSuite
	{
		[TestCase("Takes Parameter", "Nobody")]
		public void TakesParameter(int value) {}
	}

	public class UntracedSuite : TestSuite
	{
		// Hides the public trace event, so the runtime finds none to listen to.
		private new event TraceDelegate TraceMessage { add {} remove {} }

		[TestCase("Untraced", "Petrov")]
		public void Untraced() {}
	}

	public class BrokenInitSuite : TestSuite
	{
		protected override void InitializeSuite()
		{
			throw new ApplicationException("no database");
		}

		[TestCase("Never Runs", "Petrov")]
		public void NeverRuns() {}
	}

	public class BrokenDeinitSuite : TestSuite
	{
		protected override void DeinitializeSuite()
		{
			throw new ApplicationException("cannot clean up");
		}

		[TestCase("Passes", "Petrov")]
		public void Passes() {}
	}
}
