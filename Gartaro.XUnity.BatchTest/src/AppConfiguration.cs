/*
 * Reads four application settings once, when the object is built, checks them, and exposes them
 * through read-only properties. The development environment path and the mail account must not be
 * empty. The severity and target strings must each match one of the two literals in the nested
 * structs, which map them to enum values. Any other value makes the constructor throw a
 * ConfigurationException, so no instance is created from bad settings.
 */
using System;
using System.Configuration;

namespace Gartaro.XUnity.BatchTest
{
	/// <summary>
	/// Application settings read from the configuration file.
	/// </summary>
	public class AppConfiguration
	{
		protected string _devenvPath;
		protected string _autoTestMailAccount;
		protected LogSeverities _logSeverity;
		protected LogTargets _logTarget;
        
		/// <summary>
		/// The accepted values quoted in these messages must stay in step with the literals in
		/// XMLLogSeverities and XMLLogTargets.
		/// </summary>
		protected static readonly string ERR_UNKNOWNSEVERITY = "Unknown LogSeverity value. Must be one of (\"Errors\", \"All\")";
		protected static readonly string ERR_UNKNOWNTARGET = "Unknown LogTarget value. Must be one of (\"Console\", \"EventLog\")";
		protected static readonly string ERR_EMPTY_DEVENVPATH = "DevelopmentEnvironmentPath cannot be empty";
		protected static readonly string ERR_EMPTY_SENDMAILFROM = "SendMailFrom cannot be empty";

		public AppConfiguration()
		{
			AppSettingsReader reader = new AppSettingsReader();
			// GetValue throws when the key is absent, so the length check below catches only a key
			// that is present but empty.
			_devenvPath = (string) reader.GetValue(ConfigKeys.DevEnvPath, typeof(string));

			if (0 == _devenvPath.Length)
				throw new ConfigurationException(ERR_EMPTY_DEVENVPATH);

			_autoTestMailAccount = (string) reader.GetValue(ConfigKeys.MailAccount, typeof(string));

			if (0 == _autoTestMailAccount.Length)
				throw new ConfigurationException(ERR_EMPTY_SENDMAILFROM);

			string severity = (string) reader.GetValue(ConfigKeys.LogSeverity, typeof(string));
			string target = (string) reader.GetValue(ConfigKeys.LogTarget, typeof(string));

			// String == compares ordinally and is case-sensitive, so a value of "errors" or "ALL"
			// matches neither branch and throws.
			if (XMLLogSeverities.ErrorsOnly == severity)
				_logSeverity = LogSeverities.ErrorsOnly;
			else if (XMLLogSeverities.AllActivities == severity)
				_logSeverity = LogSeverities.AllActivities;
			else
				throw new ConfigurationException(ERR_UNKNOWNSEVERITY);

			// LogTarget.Create switches on the enum set here, so each string accepted here needs a
			// matching case there.
			if (XMLLogTargets.Console == target)
				_logTarget = LogTargets.Console;
			else if (XMLLogTargets.EventLog == target)
				_logTarget = LogTargets.EventLog;
			else
				throw new ConfigurationException(ERR_UNKNOWNTARGET);
		}

		public string DevelopmentEnvironmentPath
		{
			get
			{
				return _devenvPath;
			}
		}

		public string SendMailFrom
		{
			get
			{
				return _autoTestMailAccount;
			}
		}

		public LogSeverities LogSeverity
		{
			get
			{
				return _logSeverity;
			}
		}

		public LogTargets LogTarget
		{
			get
			{
				return _logTarget;
			}
		}

		#region Config Keys
		/// <summary>
		/// Severity types as identified in XML config file
		/// </summary>
		protected struct XMLLogSeverities
		{
			public static readonly string ErrorsOnly = "Errors";
			public static readonly string AllActivities = "All";
		}

		/// <summary>
		/// Targets as identified in XML config file
		/// </summary>
		protected struct XMLLogTargets
		{
			public static readonly string Console = "Console";
			public static readonly string EventLog = "EventLog";
		}

		/// <summary>
		/// Config keys - XML key names to read from configuration file
		/// </summary>
		protected struct ConfigKeys
		{
			public static readonly string DevEnvPath = "DevelopmentEnvironmentPath";
			public static readonly string MailAccount = "SendMailFrom";
			public static readonly string LogSeverity = "LogSeverity";
			public static readonly string LogTarget = "LogTarget";
		}
		#endregion
	}

	/// <summary>
	/// Logging severity levels
	/// </summary>
	public enum LogSeverities
	{
		/// <summary>
		/// Numbering starts at 1, so AllActivities is 2 and the default value 0 matches no member.
		/// </summary>
		ErrorsOnly = 1,
		AllActivities,
	}

	/// <summary>
	/// Logging targets
	/// </summary>
	public enum LogTargets
	{
		/// <summary>
		/// EventLog is 2, and LogTarget.Create throws ArgumentOutOfRangeException for a value
		/// outside these two members, such as the default 0.
		/// </summary>
		Console  = 1,
		EventLog,
	}
}
