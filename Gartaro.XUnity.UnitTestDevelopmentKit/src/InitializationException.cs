using System;
using System.Runtime.Serialization;

namespace Gartaro.XUnity.UnitTestDevelopmentKit
{
	/// <summary>
	/// The exception that is thrown when <see cref="TestSuite.Initialize"/> fails.
	/// </summary>
	[Serializable()]
	[CLSCompliant(true)]
	public class InitializationException : InvalidOperationException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InitializationException"/> class.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> that holds the serialized object data
		/// about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> that contains contextual
		/// information about the source or destination.
		/// </param>
		public InitializationException(SerializationInfo info, StreamingContext context) : base(info, context) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="InitializationException"/> class
		/// with a specified error message and a reference to the inner exception.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// </param>
		public InitializationException(string message, Exception innerException)
			: base(message, innerException) {}
	}
}
