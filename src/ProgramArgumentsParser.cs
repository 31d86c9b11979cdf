/*
 * Turns the raw argument array into ProgramArguments with a Mono.Options option set that defines
 * two value-taking options, input and rules. CreateOptionSet takes setter callbacks so that
 * parsing and the usage text share one set of option definitions. TryParse passes lambdas that
 * capture its locals, and PrintUsage passes no-ops.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mono.Options;

namespace DORRINIA.NOC.QueueStatusEvaluator {
	internal sealed class ProgramArgumentsParser {
		private static OptionSet CreateOptionSet(
			Action<string> inputSetter,
			Action<string> rulesSetter
		) {
			// The trailing = makes each option require a value, given as --input=file or --input
			// file. If an option is repeated, the later value overwrites the earlier one.
			var optionSet = new OptionSet(){
				{
					"input=",
					"The file which defines the queues statuses.",
					( string val ) => inputSetter( val )
				},
				{
					"rules=",
					"The file which defines the rules.",
					( string val ) => rulesSetter( val )
				},
			};
			return optionSet;
		}

		internal static bool TryParse(
			string[] args,
			out ProgramArguments programArguments,
			out string invalidArgumentsMessage
		) {
			var input = default( string );
			var rules = default( string );
			var optionSet = CreateOptionSet(
				( string val ) => input = val,
				( string val ) => rules = val
			);

			List<string> unhandledArguments;
			try {
				// Mono.Options throws OptionException for malformed options, such as a value
				// missing after "input=".
				unhandledArguments = optionSet.Parse( args );
			} catch( OptionException e ) {
				invalidArgumentsMessage = string.Format( "Invalid arguments: {0}", e.Message );
				programArguments = null;
				return false;
			}

			// Leftover arguments are rejected rather than ignored. For example, "a.xml --rules
			// r.xml" fails with "Invalid arguments: a.xml".
			if( unhandledArguments.Count > 0 ) {
				invalidArgumentsMessage = string.Format( "Invalid arguments: {0}", string.Join( " ", unhandledArguments ) );
				programArguments = null;
				return false;
			}

			// Both options are required here, because Mono.Options checks only their form and not
			// their presence.
			if( input.IsNullOrEmpty() ) {
				programArguments = null;
				invalidArgumentsMessage = "Invalid arguments: input not specified";
				return false;
			}

			if( rules.IsNullOrEmpty() ) {
				programArguments = null;
				invalidArgumentsMessage = "Invalid arguments: rules not specified";
				return false;
			}

			programArguments = new ProgramArguments( input, rules );
			invalidArgumentsMessage = null;
			return true;
		}

		internal static void PrintUsage( TextWriter writer ) {
			var optionSet = CreateOptionSet(
				( string val ) => { },
				( string val ) => { }
			);
			optionSet.WriteOptionDescriptions( writer );
		}
	}
}
