/*
 * Runs Program.Main end to end, swapping the console writers for string writers and writing report
 * and rules XML to temporary files. Each test passes --input= and --rules= paths, then checks the
 * return code and the captured text.
 */
using System;
using System.IO;

using Xunit;

namespace DORRINIA.NOC.QueueStatusEvaluator.Tests {
	/// <summary>
	/// Runs Program.Main with Console redirected; xunit runs the tests of one class one at a time.
	/// </summary>
	public sealed class ProgramTests {
		/// <summary>
		/// The orders entry also matches ORDERS in the report below; any other queue falls to the
		/// default, which fails on one dead message or an age of 00:15:00.
		/// </summary>
		private const string Rules = @"<queueStatusRules xmlns=""http://schemas.talsatro.com/noc/queueStatusEvaluator/rules"">
	<queue name=""orders""><messageCount threshold=""100"" /></queue>
	<default><any><deadMessageCount threshold=""1"" /><maxAge threshold=""00:15:00"" /></any></default>
</queueStatusRules>";

		private static string WriteFile( string content ) {
			var path = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() + ".xml" );
			// Null content writes no file, so the path points at a missing file; the setup-code
			// theory relies on this for its -1 and -2 cases.
			if( content != null ) {
				File.WriteAllText( path, content );
			}
			return path;
		}

		private static int Run( out string output, out string error, params string[] args ) {
			var outWriter = new StringWriter();
			var errorWriter = new StringWriter();
			var oldOut = Console.Out;
			var oldError = Console.Error;
			Console.SetOut( outWriter );
			Console.SetError( errorWriter );
			try {
				return Program.Main( args );
			} finally {
				// Restoring in the finally gives later tests the real console even if Main throws,
				// and assigning the outs here fills them on both paths.
				Console.SetOut( oldOut );
				Console.SetError( oldError );
				output = outWriter.ToString();
				error = errorWriter.ToString();
			}
		}

		[Theory]
		[InlineData( "Invalid arguments: rules not specified", "--input=queues.xml" )]
		[InlineData( "Invalid arguments: extra", "--input=queues.xml", "--rules=rules.xml", "extra" )]
		public void InvalidArgumentsPrintUsage( string message, params string[] args ) {
			string output, error;
			Assert.Equal( -1, Run( out output, out error, args ) );
			Assert.Contains( message, error );
			Assert.Contains( "--input=", error );
			Assert.Contains( "--rules=", error );
		}

		[Fact]
		public void EvaluatesReportAgainstRules() {
			var report = WriteFile( @"<queues>
	<queue name=""ORDERS"" message-count=""150"" dead-message-count=""2"" />
	<queue name=""billing"" message-count=""500"" dead-message-count=""3"" max-age=""00:20:00"" />
	<queue name=""audit"" message-count=""500"" max-age=""00:01:00"" />
</queues>" );
			string output, error;
			// Expect 2: ORDERS's own entry sees only its 150 messages, billing fails both default
			// conditions, and audit passes with no dead messages and an age of 1 minute.
			Assert.Equal( 2, Run( out output, out error, "--input=" + report, "--rules=" + WriteFile( Rules ) ) );
			Assert.Equal(
				"The queue \"ORDERS\" contains 150 messages and exceeds the message count threshold of 100." + Environment.NewLine
				+ "The queue \"billing\" contains 3 dead messages and exceeds the dead message count threshold of 1." + Environment.NewLine
				+ "The queue \"billing\" contains a message with age 00:20:00 and exceeds the max age threshold of 00:15:00." + Environment.NewLine,
				output
			);
			Assert.Equal( "", error );
		}

		/// <summary>
		/// Missing input gives -1, missing rules -2, an unparsable or nameless report -3, and rules
		/// outside the namespace -4.
		/// </summary>
		[Theory]
		[InlineData( null, Rules, -1, "The input file" )]
		[InlineData( "<queues />", null, -2, "The rules file" )]
		[InlineData( "<queues><queue", Rules, -3, "The input file was in an invalid format." )]
		[InlineData( "<queues><queue message-count=\"7\" /></queues>", Rules, -3, "The input file was in an invalid format." )]
		[InlineData( "<queues />", "<queueStatusRules><default><messageCount threshold=\"1\" /></default></queueStatusRules>", -4, "Failed to read rules: " )]
		public void InvalidFilesGiveSetupCodes( string report, string rules, int code, string message ) {
			string output, error;
			Assert.Equal( code, Run( out output, out error, "--input=" + WriteFile( report ), "--rules=" + WriteFile( rules ) ) );
			Assert.StartsWith( message, error );
			Assert.Equal( "", output );
		}
	}
}
