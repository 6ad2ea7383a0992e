/*
 * Runs the AutoTest console program under Mono against sample assemblies and checks its text
 * output. The checks cover the suite banner, one line per test naming its developer, trace output,
 * suite setup and cleanup results, the final tally, and the usage and non-assembly messages.
 */
using System.IO;
using Xunit;

namespace XUnity.Tests
{
	public class AutoTestTests
	{
		/// <summary>
		/// Only the combined standard output and error text is checked; the exit code returned by
		/// Run is dropped.
		/// </summary>
		static string AutoTest(string args) => Programs.Run(Programs.PathOf("AutoTest.exe"), args).Output;

		[Theory]
		[InlineData("TestVictim.dll", "Gartaro.XUnity.TestVictim.CalculatorTest", "Petrov")]
		[InlineData("TestVictimVB.dll", "TestVictimVB.Gartaro.XUnity.TestVictimVB.CalculatorTest", "Smith")]
		public void RunsSampleAssembly(string assembly, string suite, string developer)
		{
			string output = AutoTest(assembly);
			Assert.Contains($"Executing suite: {suite}", output);
			Assert.Contains("Initialalizing...done", output);
			foreach (string test in new[] { "Add Test", "Subtract Test", "Divide Test" })
				Assert.Contains($"Running test \"{test}\" by {developer}", output);
			Assert.Contains("TRACE: Hello from Add Test!!!", output);
			Assert.Contains("Uninitialalizing...done", output);
			Assert.Contains("ALL TESTS PASSED", output);
		}

		[Fact]
		public void ReportsEveryKindOfFailure()
		{
			// This test assembly holds the sample suites: a failing assertion, a throwing test, a
			// test taking a parameter, and suites whose setup or cleanup throws.
			string output = AutoTest("XUnity.Tests.dll");
			Assert.Contains("TRACE: checking the sum", output);
			Assert.Contains("Failure: 1 + 1 is not 3", output);
			Assert.Contains("Error: Exception of type System.InvalidOperationException with message \"broken on purpose\"", output);
			Assert.Contains("Test failed to run with exception InvocationException:", output);
			Assert.Contains("Initialalizing...failed: no database", output);
			// Tests of a suite whose initialisation failed are never run.
			Assert.DoesNotContain("Never Runs", output);
			Assert.Contains("Uninitialalizing...failed: cannot clean up", output);
			// The assertion is the 1 failure; the thrown exception and the invocation problem are
			// the 2 errors, so critical errors count as errors.
			Assert.Contains("SOME TESTS FAILED: 1 failure(s), 2 error(s)", output);
		}

		[Fact]
		public void ExplainsWrongArguments()
		{
			// An empty argument string gives AutoTest no assembly path, so it prints usage.
			Assert.Contains("USAGE: AutoTest.exe <assembly>", AutoTest(""));
			// A temp file with text in it exists but is no .NET image.
			string notAssembly = Path.GetTempFileName();
			File.WriteAllText(notAssembly, "plain text");
			Assert.Contains("The file is not correct Microsoft .NET assembly.", AutoTest($"\"{notAssembly}\""));
		}
	}
}
