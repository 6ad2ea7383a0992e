using System;
using System.Runtime.Serialization;

namespace Gartaro.XUnity.Runtime
{
	/// <summary>
	/// Thrown when a test method cannot be called at all; the reflection error is the inner
	/// exception.
	/// </summary>
	[Serializable]
	public class InvocationException : Exception
	{
		public InvocationException(string message, Exception inner) : base(message, inner) {}

		public InvocationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}

	/// <summary>
	/// Thrown when a test method raised an exception other than an assertion failure; that
	/// exception is the inner exception.
	/// </summary>
	[Serializable]
	public class ExecutionException : Exception
	{
		public ExecutionException(string message, Exception inner) : base(message, inner) {}

		public ExecutionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}

	/// <summary>
	/// Thrown when an evaluation copy of the runtime may not load a test assembly.
	/// </summary>
	[Serializable]
	public class EvaluationVersionException : LicensingException
	{
		public EvaluationVersionException(string message) : base(message) {}

		public EvaluationVersionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
