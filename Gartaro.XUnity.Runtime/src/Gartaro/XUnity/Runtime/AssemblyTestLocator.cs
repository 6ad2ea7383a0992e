using System;
using System.Collections;
using System.Reflection;
using Gartaro.XUnity.UnitTestDevelopmentKit;

namespace Gartaro.XUnity.Runtime
{
	/// <summary>
	/// Loads a test assembly and finds its test suites
	/// </summary>
	public class AssemblyTestLocator : MarshalByRefObject
	{
		/// <summary>
		/// Loaded test assembly
		/// </summary>
		protected Assembly _assembly;

		/// <summary>
		/// Suites found in the assembly, ordered by class name
		/// </summary>
		protected TestSuiteInstance[] _suites;

		/// <summary>
		/// Loads test assembly and creates an instance of every test suite in it
		/// </summary>
		/// <param name="assemblyFile">Path of the test assembly</param>
		public AssemblyTestLocator(string assemblyFile)
		{
			// A file that is not a .NET assembly raises BadImageFormatException here.
			_assembly = Assembly.LoadFrom(assemblyFile);
			SortedList suites = new SortedList();
			foreach (Type type in _assembly.GetTypes()) {
				if (type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(TestSuite))) {
					suites.Add(type.FullName, new TestSuiteInstance(type));
				}
			}
			_suites = new TestSuiteInstance[suites.Count];
			suites.Values.CopyTo(_suites, 0);
		}

		/// <summary>
		/// Full name of the test assembly
		/// </summary>
		public string AssemblyName
		{
			get {
				return _assembly.FullName;
			}
		}

		/// <summary>
		/// Simple name of the test assembly
		/// </summary>
		public string AssemblyShortName
		{
			get {
				return _assembly.GetName().Name;
			}
		}

		/// <summary>
		/// Test suites of the assembly
		/// </summary>
		public TestSuiteInstance[] TestSuites
		{
			get {
				return _suites;
			}
		}
	}

	/// <summary>
	/// One test suite object and the tests that share it
	/// </summary>
	public class TestSuiteInstance : MarshalByRefObject
	{
		/// <summary>
		/// Suite object
		/// </summary>
		protected TestSuite _suite;

		/// <summary>
		/// Tests of the suite
		/// </summary>
		protected TestCollection _tests;

		/// <summary>
		/// Creates suite object and a test for each of its test case methods
		/// </summary>
		/// <param name="suiteType">Class deriving from TestSuite</param>
		internal TestSuiteInstance(Type suiteType)
		{
			_suite = (TestSuite)Activator.CreateInstance(suiteType, true);
			_tests = new TestCollection();
			foreach (MethodInfo method in suiteType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (method.IsDefined(typeof(TestCaseAttribute), true)) {
					_tests.Add(new TestInstance(_suite, method));
				}
			}
		}

		/// <summary>
		/// Suite class name
		/// </summary>
		public string Name
		{
			get {
				return _suite.GetType().FullName;
			}
		}

		/// <summary>
		/// Tests of this suite
		/// </summary>
		public TestCollection Tests
		{
			get {
				return _tests;
			}
		}

		/// <summary>
		/// Initializes the suite; throws InitializationException on failure
		/// </summary>
		public void Initialize()
		{
			_suite.Initialize();
		}

		/// <summary>
		/// Deinitializes the suite; throws DeinitializationException on failure
		/// </summary>
		public void Deinitialize()
		{
			_suite.Deinitialize();
		}
	}
}
