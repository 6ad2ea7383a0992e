using System;
using System.Diagnostics;
using System.IO;

namespace Gartaro.XUnity.BatchTest
{
	/// <summary>
	/// Builds a solution with the development environment's command line.
	/// </summary>
	public class CompilerHelper
	{
		/// <summary>
		/// Creates a new CompilerHelper
		/// </summary>
		/// <param name="devenvPath">Path of devenv</param>
		public CompilerHelper(string devenvPath)
		{
			_devenvPath = devenvPath;
		}

		/// <summary>
		/// Builds the solution and waits for devenv to finish. A devenv that cannot be started
		/// comes out as the Win32Exception of Process.Start.
		/// </summary>
		/// <param name="solutionFile">Solution file to build</param>
		/// <param name="configuration">Build configuration, e.g. Debug</param>
		/// <param name="logFile">File devenv writes its build log to</param>
		public void BuildSolution(string solutionFile, string configuration, string logFile)
		{
			if (!File.Exists(solutionFile))
				throw new FileNotFoundException("Solution file not found", solutionFile);

			ProcessStartInfo info = new ProcessStartInfo(_devenvPath,
				string.Format("\"{0}\" /build \"{1}\" /out \"{2}\"", solutionFile, configuration, logFile));
			info.UseShellExecute = false;
			using (Process devenv = Process.Start(info))
			{
				devenv.WaitForExit();
			}
		}

		protected string _devenvPath;
	}
}
