/*
 * Finds the built programs beside the test assembly and starts them through mono with output
 * redirected. It returns the exit code together with the combined output.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace XUnity.Tests
{
	/// <summary>
	/// Runs the built programs under Mono, as a user starts them.
	/// </summary>
	static class Programs
	{
		public static string Dir => Path.GetDirectoryName(typeof(Programs).Assembly.Location);

		public static string PathOf(string file) => Path.Combine(Dir, file);

		public static (int ExitCode, string Output) Run(string exe, string args, string workDir = null)
		{
			var info = new ProcessStartInfo("mono", $"\"{exe}\" {args}")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = workDir ?? Dir,
			};
			using (var process = Process.Start(info))
			{
				// Standard error is read asynchronously while standard output is read to the end,
				// so a child filling one pipe cannot stall the other. The error text is appended
				// after the output, not interleaved with it.
				var error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, output + error.Result);
			}
		}
	}
}
