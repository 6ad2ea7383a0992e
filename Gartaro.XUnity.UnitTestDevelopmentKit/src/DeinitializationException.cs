using System;
using System.Runtime.Serialization;

namespace Gartaro.XUnity.UnitTestDevelopmentKit
{
	/// <summary>
	/// The exception that is thrown when <see cref="TestSuite.Deinitialize"/> fails.
	/// </summary>
	[Serializable()]
	[CLSCompliant(true)]
	public class DeinitializationException : InvalidOperationException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeinitializationException"/> class.
		/// </summary>
		public DeinitializationException() : base() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeinitializationException"/> class
		/// with a specified error message.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		public DeinitializationException(string message) : base(message) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeinitializationException"/> class.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> that holds the serialized object data
		/// about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> that contains contextual
		/// information about the source or destination.
		/// </param>
		public DeinitializationException(SerializationInfo info, StreamingContext context) : base(info, context) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeinitializationException"/> class
		/// with a specified error message and a reference to the inner exception.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception,
		/// or a null reference if no inner exception is specified.
		/// </param>
		public DeinitializationException(string message, Exception innerException)
			: base(message, innerException) {}
	}
}
