using System;
using System.Configuration;

using Gartaro.XUnity.Runtime;

namespace Gartaro.XUnity.BatchTest
{
	/// <summary>
	/// This is the main application object for the XUnity BatchTest utility.
	/// Passed a configuration file name on the command line, the utility will
	/// retrieve the latest version of a SourceSafe project, compile its
	/// solution file, and run the assemblies in the initial configuration XML file.
	/// </summary>
	class BatchTestApplication
	{
		static AppConfiguration configuration;
		static LogTarget logTarget;

		/// <summary>
		/// Main entry point
		/// </summary>
		/// <param name="args">Main takes one argument, being the location of a solution configuration XML file
		///					   e.g.: BatchTest.exe testconfig.xml</param>
		[STAThread]
		static int Main(string[] args)
		{
			// Configuration must load before a log target exists, so a failure here is reported to
			// both the console and the event log directly.
			try
			{
				configuration = new AppConfiguration();
			}
			catch (ConfigurationException e)
			{
				string errorMessage = string.Format("Cannot start X-Unity Batch Build due to configuration error: {0}",
					e.Message);
				Console.Out.WriteLine(errorMessage);
				// Writing to an event source that is not registered needs rights to create it; if
				// that call throws here, the exception is not caught.
				System.Diagnostics.EventLog.WriteEntry(EventLogTarget.Source, errorMessage, System.Diagnostics.EventLogEntryType.Error);
				return (int) ErrorLevels.CriticalError;
			}

			logTarget = LogTarget.Create(configuration);

			// The argument check comes after logging is set up, so the usage message goes to the
			// configured target.
			if (args.Length < 1)
			{
				logTarget.WriteMessage("USAGE: BatchTest.exe <solution configuration XML file>", LogTarget.MessageType.Error);
				return (int) ErrorLevels.CriticalError;
			}

			// Proceed with testing/building:
			try
			{
				Solution solution = new Solution(configuration, args[0], logTarget);
				solution.GetLatestVersion();
				solution.Build();
				TestingResult testsExecuted = solution.Test();

				// Labeling needs all three conditions: every test passed, no assembly was missing,
				// and at least one test ran. With zero tests AllTestsPassed stays true, so the
				// count check is what stops an empty run from being labeled.
				if (testsExecuted.AllTestsPassed && 0 == testsExecuted.MissingTargets && testsExecuted.TestsExecuted > 0)
				{
					solution.Label();
					return (int) ErrorLevels.OK;
				}
				else if (!testsExecuted.AllTestsPassed && testsExecuted.TestsExecuted > 0)
				{
					return (int) ErrorLevels.TestsFailed;
				}
				else
				{
					return (int) ErrorLevels.NonCriticalError;
				}
			}
			catch
			{
				// For now we suppress the reason and return: all exceptions should be caught in
				// the Solution class
				return (int) ErrorLevels.CriticalError;
			}
		}
	}
}
