using System;

namespace Gartaro.XUnity.UnitTestDevelopmentKit
{
	/// <summary>
	/// Handles the trace messages used by the test suite.
	/// </summary>
	/// <param name="message">
	/// The string that contains a trace message.
	/// </param>
	public delegate void TraceDelegate(string message);
	
	/// <summary>
	/// The base class for test suites.
	/// </summary>
	/// <remarks>
	/// This is the base class for writing game test suites. When you write a test suite, it must
	/// derive from this class. This class contains methods for initialization, deinitialization,
	/// asserting and tracing.
	/// </remarks>
	[CLSCompliant(true)]
	public abstract class TestSuite
	{
		/// <summary>
		/// Occurs when the test suite traces a message using <see cref="Trace"/>.
		/// </summary>
		public event TraceDelegate TraceMessage;

		/// <summary>
		/// Initializes the test suite.
		/// </summary>
		public void Initialize()
		{
			try
			{
				InitializeSuite();
			}
			catch(Exception e)
			{
				// Any failure in the override, even an InitializationException, is wrapped here
				// with its message reused and the original kept as inner exception, so callers
				// catch one type.
				throw new InitializationException(e.Message, e);
			}
		}

		/// <summary>
		/// Deinitializes the test suite.
		/// </summary>
		public void Deinitialize()
		{
			try
			{
				DeinitializeSuite();
			}
			catch(Exception e)
			{
				// Wraps every failure from the override the same way, so callers see only
				// DeinitializationException and must read InnerException for the real cause.
				throw new DeinitializationException(e.Message, e);
			}
		}

		/// <summary>
		/// When overridden in a derived class, executes a test suite-specific code before
		/// the test cases executes.
		/// </summary>
		protected virtual void InitializeSuite() {}

		/// <summary>
		/// When overridden in a derived class, executes a test suite-specific code after
		/// the test cases has executes.
		/// </summary>
		protected virtual void DeinitializeSuite() {}

		/// <summary>
		/// Checks whether some condition is true.
		/// </summary>
		/// <param name="condition">
		/// The condition to checks for.
		/// </param>
		/// <param name="errorMessage">
		/// The error message that describes why the assertation failed
		/// if the condition is evaluated to false.
		/// </param>
		public void Assert(bool condition, string errorMessage)
		{
			// Only a false condition throws; errorMessage is passed on unchecked and may be null
			// or empty.
			if(condition == false)
				throw new AssertionFailedException(errorMessage);
		}

		/// <summary>
		/// Traces a message to the subscribers of <see cref="TraceMessage"/>.
		/// </summary>
		/// <param name="message">
		/// The message to trace.
		/// </param>
		protected void Trace(string message)
		{
			// With no subscribers the event is null, and calling it directly would throw
			// NullReferenceException, so tracing is silently skipped.
			if(TraceMessage != null)
				TraceMessage(message);
		}
	}
}
