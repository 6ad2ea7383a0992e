/*
 * Loads the test assembly named by the first command-line argument, runs every test found through
 * a TestLauncher, and prints progress and a summary. Main builds an AssemblyTestLocator from that
 * argument, attaches static handlers to the launcher's events, and then calls RunAll. The handlers
 * write each event to the console and increment three static counters. After RunAll returns, Main
 * reads those counters to choose the final verdict. The counters start at zero and nothing shown
 * resets them, so they describe the single run Main performs.
 */
using System;
using System.Reflection;
using Gartaro.XUnity.Runtime;

namespace Gartaro.XUnity.DeveloperWorkplace.CRT
{
	/// <summary>
	/// A system's root object.
	/// </summary>
	internal class SystemRoot
	{
		#region Class Methods
		[ STAThread ]
		private static void Main( string[] args )
		{
			Console.Out.WriteLine();
			Console.Out.WriteLine(
				String.Format(
					"X-Unity Developer Workplace Console Edition version {0}.{1}",
					Assembly.GetExecutingAssembly().GetName().Version.Major,
					Assembly.GetExecutingAssembly().GetName().Version.Minor
				)
			);
			Console.Out.WriteLine( "Copyright (c) 2002 GARTARO Ltd. All Rights Reserved Around the World." );
			Console.Out.WriteLine( "Programmed by John Sample with contributions made by Jane Example." );
			Console.Out.WriteLine();

			// With no arguments only the usage line is printed; any arguments after the first are
			// ignored.
			if ( args.Length < 1 )
				DisplayUsage();
			else
			{
				AssemblyTestLocator testLocator = null;

				// Any failure to build the locator ends the program after one message. The
				// specific catch clauses must stay ahead of the general Exception clause, as C#
				// requires.
				try
				{
					testLocator = new AssemblyTestLocator( args[ 0 ] );
				}
				catch ( EvaluationVersionException e )
				{
					Console.Out.WriteLine( e.Message );
					return;
				}
				catch ( BadImageFormatException )
				{
					Console.Out.WriteLine( "Cannot load test assembly {0}: The file is not correct Microsoft .NET assembly.", args[ 0 ] );
					return;
				}
				catch ( Exception e )
				{
					Console.Out.WriteLine( "Cannot load test assembly {0}: Unexpected error of type {1}:\r\n{2}", args[ 0 ], e.GetType().Name, e.Message );
					return;
				}

				// Handlers are attached before RunAll, since events raised earlier would reach no
				// handler and leave the counters untouched.
				TestLauncher testLauncher = new TestLauncher( testLocator );
				testLauncher.SuiteInitializing += new TestLauncher.SuiteInitializingDelegate( SuiteInitializingHandler );
				testLauncher.SuiteInitialized += new TestLauncher.SuiteInitializedDelegate( SuiteInitializedHandler );
				testLauncher.SuiteDeinitializing += new TestLauncher.SuiteDeinitializingDelegate( SuiteDeinitializingHandler );
				testLauncher.SuiteDeinitialized += new TestLauncher.SuiteDeinitializedDelegate( SuiteInitializedHandler );
				testLauncher.SuiteExecuting += new TestLauncher.SuiteExecutingDelegate( SuiteExecutingHandler );
				testLauncher.TestRunning += new TestLauncher.TestRunningDelegate( TestRunningHandler );
				testLauncher.TestRanOK += new TestLauncher.TestRanOKDelegate( TestRanOKHandler );
				testLauncher.TestFailed += new TestLauncher.TestFailedDelegate( TestFailedHandler );
				testLauncher.TestRaisedError += new TestLauncher.TestRaisedErrorDelegate( TestRaisedErrorHandler );
				testLauncher.TestRaisedCriticalError += new TestLauncher.TestRaisedCriticalErrorDelegate( TestRaisedCriticalErrorHandler );
				testLauncher.TestTraceOutput += new TestLauncher.TestTraceDelegate( TestTraceHandler );

				// The timing covers only RunAll, so loading the assembly is excluded; DateTime.Now
				// gives local wall-clock time.
				DateTime started = DateTime.Now;

				testLauncher.RunAll();

				DateTime finished = DateTime.Now;
				TimeSpan elapsed = finished.Subtract( started );

				Console.Out.WriteLine( "Test started: {0}", started.ToString() );
				Console.Out.WriteLine( "Test finished: {0}", finished.ToString() );
				Console.Out.WriteLine( "Time elapsed: {0}", elapsed.ToString() );
				Console.Out.WriteLine();
				Console.Out.WriteLine( "-------------------------------------------------------------------------------" );

				// With 3 tests run and one failure, this prints "SOME TESTS FAILED: 1 failure(s),
				// 0 error(s)". If no TestRunning event fired, "NO TESTS WERE EXECUTED" is printed
				// even when suite initialization failed, because initialization outcomes are not
				// counted.
				if ( _testsExecuted > 0 )
				{
					if ( _totalFailures == 0 && _totalErrors == 0 )
						Console.Out.WriteLine( "ALL TESTS PASSED" );
					else
						Console.Out.WriteLine( "SOME TESTS FAILED: {0} failure(s), {1} error(s)", _totalFailures, _totalErrors );
				}
				else
					Console.Out.WriteLine( "NO TESTS WERE EXECUTED" );

				Console.Out.WriteLine( "-------------------------------------------------------------------------------" );
			}
		}
		#endregion

		#region Class Methods: Aux
		private static void DisplayUsage()
		{
			Console.Out.WriteLine( "USAGE: AutoTest.exe <assembly>" );
		}
		#endregion

		#region Class Methods: Event Handlers
		/// <summary>
		/// Write leaves the line open so that the "done" or "failed" text from
		/// SuiteInitializedHandler completes it.
		/// </summary>
		protected static void SuiteInitializingHandler( string suiteName )
		{
			Console.Out.Write( "Initialalizing..." );
		}

		/// <summary>
		/// Succeeded selects "done". Otherwise CriticalError selects between the two failure
		/// labels, and both print the message of ExceptionRaised.
		/// </summary>
		protected static void SuiteInitializedHandler( TestLauncher.SuiteInitalizationEventArgs e )
		{
			if ( e.Succeeded )
			{
				Console.Out.WriteLine( "done" );
				Console.Out.WriteLine();
			}
			else
			{
				if ( !e.CriticalError )
				{
					Console.Out.WriteLine( "failed: {0}", e.ExceptionRaised.Message );
					Console.Out.WriteLine();
				}
				else
				{
					Console.Out.WriteLine( "critical error: {0}", e.ExceptionRaised.Message );
					Console.Out.WriteLine();
				}
			}
		}

		/// <summary>
		/// The line is left open for the completion text printed by the handler attached to
		/// SuiteDeinitialized.
		/// </summary>
		protected static void SuiteDeinitializingHandler( string suiteName )
		{
			Console.Out.Write( "Uninitialalizing..." );
		}

		protected static void SuiteExecutingHandler( string suiteName )
		{
			Console.WriteLine( "Executing suite: {0}", suiteName );
			Console.Out.WriteLine();
		}

		protected static void TestRunningHandler( TestLauncher.TestRunningEventArgs e )
		{
			// Every started test counts toward _testsExecuted whatever its outcome, so this total
			// can exceed the sum of failures and errors.
			Console.Out.WriteLine( "Running test \"{0}\" by {1}", e.TestName, e.DeveloperName );

			++_testsExecuted;
		}

		protected static void TestRanOKHandler( TestLauncher.TestRanEventArgs e )
		{
			Console.Out.WriteLine( "Test ran OK" );
			Console.Out.WriteLine();
		}

		protected static void TestFailedHandler( TestLauncher.TestRanEventArgs e )
		{
			Console.Out.WriteLine( "Failure: {0}", e.RaisedException.Message );
			Console.Out.WriteLine();

			// Failures are tallied apart from errors, and both tallies feed the summary.
			++_totalFailures;
		}

		protected static void TestRaisedErrorHandler( TestLauncher.TestRanEventArgs e )
		{
			// The type shown is that of the inner exception, while the message shown is the outer
			// exception's.
			Console.Out.WriteLine( "Error: Exception of type {0} with message \"{1}\"", e.RaisedException.InnerException.GetType().FullName, e.RaisedException.Message );
			Console.Out.WriteLine();

			++_totalErrors;
		}

		/// <summary>
		/// A test that failed to run is counted as an error, so it turns the summary into "SOME
		/// TESTS FAILED".
		/// </summary>
		protected static void TestRaisedCriticalErrorHandler( TestLauncher.TestRanEventArgs e )
		{
			Console.Out.WriteLine( "Test failed to run with exception {0}: {1}", e.RaisedException.GetType().Name, e.RaisedException.Message );
			Console.Out.WriteLine();

			++_totalErrors;
		}

		protected static void TestTraceHandler( string message )
		{
			Console.Out.WriteLine( "TRACE: {0}", message );
		}
		#endregion

		#region Class Fields
		/// <summary>
		/// These are static tallies shared by all handlers; Main reads them only after RunAll
		/// returns.
		/// </summary>
		protected static int _totalErrors = 0;
		protected static int _totalFailures = 0;
		protected static int _testsExecuted = 0;
		#endregion
	}
}
