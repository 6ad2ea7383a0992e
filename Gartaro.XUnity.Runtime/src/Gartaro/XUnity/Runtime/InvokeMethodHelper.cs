using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Gartaro.XUnity.Runtime
{
	/// <summary>
	/// Calls a parameterless method of an object by name
	/// </summary>
	internal class InvokeMethodHelper
	{
		/// <summary>
		/// Object whose methods are called
		/// </summary>
		protected object _target;

		/// <summary>
		/// Creates helper for given object
		/// </summary>
		/// <param name="target">Object whose methods are called</param>
		public InvokeMethodHelper(object target)
		{
			_target = target;
		}

		/// <summary>
		/// Calls the named method. An exception thrown by the method itself comes out unwrapped;
		/// a method that cannot be called raises InvocationException.
		/// </summary>
		/// <param name="methodName">Name of instance method, public or not</param>
		public void Invoke(string methodName)
		{
			try {
				MethodInfo method = _target.GetType().GetMethod(methodName,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method == null)
					throw new MissingMethodException(_target.GetType().FullName, methodName);
				method.Invoke(_target, null);
			}
			catch (TargetInvocationException ex) {
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
			catch (Exception ex) {
				throw new InvocationException(String.Format("Cannot call test method {0}: {1}", methodName, ex.Message), ex);
			}
		}
	}
}
