using System;
using System.Diagnostics;

namespace Gartaro.XUnity.BatchTest
{
	/// <summary>
	/// The abstract base class for the LogTarget family. Provides basic functionality
	/// that all derived classes should inherit, such as the static Create method that
	/// returns objects with types based on the LogTarget enumeration.
	/// </summary>
	public abstract class LogTarget
	{
		protected LogTarget(LogSeverities severity)
		{
			_severity = severity;
		}

		/// <summary>
		/// Creation method
		/// </summary>
		/// <param name="config">AppConfiguration instance</param>
		/// <returns>An instance of a LogTarget derived class</returns>
		public static LogTarget Create(AppConfiguration config)
		{
			// An enum value with no case here throws, so any new LogTargets member needs its own
			// branch.
			switch (config.LogTarget)
			{
				case LogTargets.Console:
					return new ConsoleLogTarget(config.LogSeverity);

				case LogTargets.EventLog:
					return new EventLogTarget(config.LogSeverity);

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Types of messages
		/// </summary>
		public enum MessageType
		{
			/// <summary>
			/// These values match EventLogEntryType Error=1, Warning=2, Information=4, and
			/// EventLogTarget casts one to the other directly. Changing them breaks that mapping.
			/// </summary>
			Error = 1,
			Warning = 2,
			Information = 4,
		}

		/// <summary>
		/// Primary method for writing messages.
		/// Derived classes perform the actual write.
		/// </summary>
		/// <param name="message"></param>
		public virtual void WriteMessage(string message, MessageType type)
		{
		}

		/// <summary>
		/// Indicates whether a message of the given type is excluded by the severity level
		/// </summary>
		/// <param name="type">Message type</param>
		/// <returns>True if the message must not be written</returns>
		protected bool IsSuppressed(MessageType type)
		{
			// Write errors only: exclude all non-error messages
			return LogSeverities.ErrorsOnly == _severity &&
				LogTarget.MessageType.Error != type;
		}

		// Instance members:
		protected LogSeverities _severity;
	}

	/// <summary>
	/// Console log target
	/// </summary>
	public class ConsoleLogTarget : LogTarget
	{
		public ConsoleLogTarget(LogSeverities severity) : base(severity)
		{
		}

		/// <summary>
		/// Writes log message to console
		/// </summary>
		/// <param name="message">Message to write</param>
		/// <param name="type">Message type</param>
		public override void WriteMessage(string message, MessageType type)
		{
			// The base call does nothing today; it is kept first so any shared behaviour added
			// later runs before the severity filter.
			base.WriteMessage(message, type);
			if (IsSuppressed(type))
				return;
			Console.Out.WriteLine(message);
		}
	}

	/// <summary>
	/// Windows Event Log (Application) log target.
	/// Please note any modification to this class and derived classes may require
	/// further registry modifications by the LogSource utility.
	/// </summary>
	public class EventLogTarget : LogTarget
	{
		public EventLogTarget(LogSeverities severity) : base(severity)
		{
		}

		public static string Source
		{
			get { return SOURCE; }
		}

		/// <summary>
		/// Writes a log message to the event log
		/// </summary>
		/// <param name="message">Message to write</param>
		/// <param name="type">Message type</param>
		public override void WriteMessage(string message, MessageType type)
		{
			base.WriteMessage(message, type);
			if (IsSuppressed(type))
				return;
			// This direct cast works only because MessageType mirrors the EventLogEntryType
			// values.
			EventLogEntryType entryType = (EventLogEntryType) type;
			// The source must already be registered, or the first write needs rights to create it.
			EventLog.WriteEntry(SOURCE, message, entryType);
		}

		/// <summary>
		/// The event source name
		/// </summary>
		protected static readonly string SOURCE = "X-Unity Batch Build";
	}
}
