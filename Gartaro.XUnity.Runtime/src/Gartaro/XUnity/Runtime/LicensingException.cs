/*
 * Exception type for licensing failures, carrying only a message.
 */
namespace Gartaro.XUnity.Runtime
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Description of Exceptions.
	/// </summary>
	[Serializable]
	public class LicensingException : Exception 
	{
		public LicensingException ()
		{
		}

		public LicensingException (string message) : base (message)
		{
		}
	
		/// <summary>
		/// The serialization constructor lets a serialized instance be rebuilt.
		/// </summary>
		public LicensingException (SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}
	}
}
