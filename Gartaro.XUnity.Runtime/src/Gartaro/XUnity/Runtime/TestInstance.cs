using System;
using System.Reflection;
using Gartaro.XUnity.UnitTestDevelopmentKit;

namespace Gartaro.XUnity.Runtime
{

	/// <summary>
	/// Unit test instance that can be executed
	/// </summary>
	public class TestInstance : MarshalByRefObject
	{

		/// <summary>
		/// Name of trace event in test classes
		/// </summary>
		protected static readonly string EVENT_TRACE = "TraceMessage";

		/// <summary>
		/// Description of this test case
		/// </summary>
		protected string _testDescription;

		/// <summary>
		/// Who has implemented this test case
		/// </summary>
		protected string _testDeveloper;

		/// <summary>
		/// Implementing class for this unit test
		/// </summary>
		protected Type _implementingClass;

		/// <summary>
		/// Test instance
		/// </summary>
		protected object _suiteInstance;

		/// <summary>
		/// Method info for unit test method
		/// </summary>
		protected MethodInfo _methodInfo;

		/// <summary>
		/// Event info for TraceMessage event
		/// </summary>
		protected EventInfo _traceEvent;

		/// <summary>
		/// Delegate for test message storage
		/// </summary>
		/// <param name="message">Trace message</param>
		public delegate void TraceDelegate(string message);

		/// <summary>
		/// Fires when trace message is written
		/// </summary>
		public event TraceDelegate TraceMessage;

		/// <summary>
		/// Creates unit test instance
		/// </summary>
		/// <param name="suiteInstance">Suite instance</param>
		/// <param name="info">Test class suite method that is implementing unit test</param>
		internal TestInstance(object suiteInstance, MethodInfo info)
		{
			_suiteInstance = suiteInstance;
			// The runtime type is used, so an inherited test method is keyed by the derived suite
			// class.
			_implementingClass = _suiteInstance.GetType();

			// Get test case method
			_methodInfo = info;
			// Get test description and test developer
			object[] attrs = info.GetCustomAttributes(typeof(TestCaseAttribute), false);
			// Only the first TestCaseAttribute is read; without one, TestName and DeveloperName
			// stay null.
			if (attrs.Length > 0)
			{
				_testDescription = ((TestCaseAttribute)attrs[0]).TestCaseName;
				_testDeveloper = ((TestCaseAttribute)attrs[0]).DeveloperName;
			}
			// Get trace event info for test class
			// (or test class parent class)
			_traceEvent = _implementingClass.GetEvent(EVENT_TRACE);
		}

		/// <summary>
		/// Sends trace message to external outlets
		/// if this test has trace event
		/// </summary>
		/// <param name="message">Trace message</param>
		protected void OnTrace(string message)
		{
			// Delegates are copied only when the handler list changes, so a handler added after
			// this check is not called for this message.
			if (TraceMessage != null) {
				TraceMessage(message);
			}
		}

		/// <summary>
		/// Runs unit test
		/// </summary>
		public void Run()
		{			
			Gartaro.XUnity.UnitTestDevelopmentKit.TraceDelegate cb = null;
			try {
				InvokeMethodHelper invokeHelper = new InvokeMethodHelper(_suiteInstance);
				// Add logging delegate
				cb = new Gartaro.XUnity.UnitTestDevelopmentKit.TraceDelegate(this.OnTrace);

				// A suite class without a public TraceMessage event runs untraced.
				if (_traceEvent != null)
					_traceEvent.AddEventHandler(_suiteInstance,cb);
				// Rethrow invoke exceptions
				invokeHelper.Invoke(_methodInfo.Name);
			}
			catch (InvocationException) {
				throw;
			}
			catch (AssertionFailedException) {
				throw;
			}
			// Rethrow exception with method call and trace information added
			catch (Exception ex) {
				// Any other failure, including from adding the trace handler, is wrapped so
				// callers only see InvocationException, AssertionFailedException or
				// ExecutionException.
				throw new ExecutionException(ex.Message,ex);
			}
			// Remove instance callback
			finally {
				try {
					// Runs even when adding the handler failed, so cb or _traceEvent may be null
					// here; any error is swallowed so it cannot hide the test result.
					_traceEvent.RemoveEventHandler(_suiteInstance,cb);
				}
				catch { }
			}
		}

		/// <summary>
		/// Human readable test name
		/// </summary>
		public string TestName
		{
			get {
				return _testDescription;
			}
		}

		/// <summary>
		/// Test developer name
		/// </summary>
		public string DeveloperName
		{
			get {
				return _testDeveloper;
			}
		}

		/// <summary>
		/// Name of underlying method that is called
		/// </summary>
		public string UnderlyingMethodName
		{
			get {
				return _methodInfo.Name;
			}
		}

		/// <summary>
		/// Gets hash code for this element
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode() {
			// Two tests are the same only if method name, suite class, declaring class,
			// description and developer all match; a missing TestCaseAttribute leaves the last two
			// null, which concatenate as empty.
			return (_methodInfo.Name + _implementingClass.FullName + _methodInfo.DeclaringType.FullName + _testDescription + _testDeveloper).GetHashCode();
		}

		/// <summary>
		/// Tests equality between given objects
		/// </summary>
		/// <param name="src">Compared object</param>
		/// <returns>True, if objects are equal</returns>
		public override bool Equals(object src) {
			if (src == null || GetType() != src.GetType()) {
				return false;
			}
			// Test has been implemented by different
			// classes or doesn't represent the same
			// test case
			return (src.GetHashCode() == GetHashCode());
		}
	}
}
