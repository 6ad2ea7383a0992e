using System;

namespace Gartaro.XUnity.UnitTestDevelopmentKit
{
	/// <summary>
	/// Defines a test case method. Required for methods that should be part of a test suite.
	/// </summary>
	/// <remarks>
	/// This attribute can be applied to methods that belong to a class that inherits
	/// <see cref="TestSuite"/>. Use it to determine which methods are part of the test
	/// suite.
	/// </remarks>
	/// <example>
	/// The following example demonstrates how to use <see cref="TestCaseAttribute"/>.
	/// <code>
	/// public class MyTestSuite : TestSuite
	/// {
	/// 	/// <summary>
	/// 	/// Initializes the test suite.
	/// 	/// </summary>
	/// 	protected override void InitializeSuite()
	/// 	{
	/// 		// some initialization code
	/// 	}
	/// 
	/// 	/// <summary>
	/// 	/// Deinitializes the test suite.
	/// 	/// </summary>
	/// 	protected override void DeinitializeSuite()
	/// 	{
	/// 		// some deinitialization code
	/// 	}
	/// 
	/// 	/// <summary>
	/// 	/// Tests something.
	/// 	/// </summary>
	/// 	[TestCase("Something", "Developer")]
	/// 	private void TestSomething()
	/// 	{
	/// 		// some test code
	/// 	}
	/// }
	/// </code>
	/// </example>
	[CLSCompliant(true)]
	[AttributeUsage(AttributeTargets.Method, AllowMultiple=false)]
	public sealed class TestCaseAttribute : Attribute
	{
		#region Fields
		/// <summary>
		/// AllowMultiple=false limits a method to one attribute, so each method carries exactly one
		/// test case name.
		/// </summary>
		private string _testCaseName;
		private string _developerName;
		#endregion
	
		/// <summary>
		/// Initializes a new instance of the <see cref="TestCaseAttribute"/> class.
		/// </summary>
		/// <param name="testCaseName">
		/// The name of the test case this method defines.
		/// </param>
		/// <param name="developerName">
		/// The developer responsible for the test case this method defines.
		/// </param>
		public TestCaseAttribute(string testCaseName, string developerName)
		{
			// Both values are stored as given, with no check, so null or empty names are accepted.
			_testCaseName = testCaseName;
			_developerName = developerName;
		}

		/// <summary>
		/// Gets or sets the name of the test case this method defines.
		/// </summary>
		public string TestCaseName
		{
			get
			{
				return _testCaseName;
			}
			set
			{
				// Because this setter is public, a named argument such as TestCaseName="x" in the
				// attribute usage runs after the constructor and replaces the positional name.
				_testCaseName = value;
			}
		}

		/// <summary>
		/// Gets or sets the developer responsible for the test case this method defines.
		/// </summary>
		public string DeveloperName
		{
			get
			{
				return _developerName;
			}
			set
			{
				// A named DeveloperName argument likewise runs after the constructor and replaces
				// the positional developer name.
				_developerName = value;
			}
		}
	}
}
