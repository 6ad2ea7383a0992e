namespace Gartaro.XUnity.Runtime
{
	using System;
	using System.IO;
	using System.Text.RegularExpressions;

	/// <summary>
	/// The outcome of a build, read from the log that devenv wrote with /out.
	/// </summary>
	public class BuildResult
	{
		private static readonly Regex SUMMARY = new Regex(@"Build: (\d+) succeeded, (\d+) failed, (\d+) skipped");
		private static readonly Regex ERROR = new Regex(@":\s*(fatal )?error ");

		/// <summary>
		/// Reads a build log; a log without devenv's summary line raises FormatException.
		/// </summary>
		public BuildResult(string logFile)
		{
			_errors = new BuildErrorsCollection();
			Match summary = Match.Empty;
			foreach (string line in File.ReadAllLines(logFile))
			{
				Match m = SUMMARY.Match(line);
				if (m.Success)
					summary = m;
				else if (ERROR.IsMatch(line))
					_errors.Add(new BuildError(line.Trim()));
			}

			if (!summary.Success)
				throw new FormatException(string.Format("No build summary line in {0}", logFile));
			_succeeded = 0 == int.Parse(summary.Groups[2].Value);
		}

		/// <summary>
		/// True when no project failed to build.
		/// </summary>
		public bool Succeeded
		{
			get { return _succeeded; }
		}

		/// <summary>
		/// The errors the log reports.
		/// </summary>
		public BuildErrorsCollection Errors
		{
			get { return _errors; }
		}

		protected bool _succeeded;
		protected BuildErrorsCollection _errors;
	}
}
