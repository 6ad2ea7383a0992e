using System;
using System.Runtime.Serialization;

namespace Gartaro.XUnity.UnitTestDevelopmentKit
{
	/// <summary>
	/// The exception that is thrown when <see cref="TestSuite.Assert"/> finds its condition false.
	/// </summary>
	[Serializable()]
	[CLSCompliant(true)]
	public class AssertionFailedException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AssertionFailedException"/> class
		/// with a specified error message.
		/// </summary>
		/// <param name="message">
		/// The message that describes why the assertion failed.
		/// </param>
		public AssertionFailedException(string message) : base(message) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="AssertionFailedException"/> class.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> that holds the serialized object data
		/// about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="StreamingContext"/> that contains contextual
		/// information about the source or destination.
		/// </param>
		public AssertionFailedException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
