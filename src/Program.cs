/*
 * Runs the command-line tool. It parses the input and rules options, checks that both files exist,
 * reads queue statuses from the input XML and builds one rule tree from the rules XML. It then
 * evaluates each queue against that rule and writes messages for unhealthy queues to standard
 * output, while errors go to standard error. The exit code is the number of unhealthy queues, so 0
 * means no queue failed; load failures return negative codes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;
using DORRINIA.NOC.QueueStatusEvaluator.Rules;

namespace DORRINIA.NOC.QueueStatusEvaluator {
	internal sealed class Program {
		internal static int Main( string[] args ) {
			ProgramArguments programArguments;
			string invalidArgumentsMessage;
			if( !ProgramArgumentsParser.TryParse( args, out programArguments, out invalidArgumentsMessage ) ) {
				if( !invalidArgumentsMessage.IsNullOrEmpty() ) {
					Console.Error.WriteLine( invalidArgumentsMessage );
					Console.Error.WriteLine();
				}
				ProgramArgumentsParser.PrintUsage( Console.Error );
				return -1;
			}

			int returnCode = Process( programArguments );
			return returnCode;
		}

		/// <summary>
		/// Exit codes here are -1 for a missing input file, -2 for a missing rules file, -3 for
		/// unreadable or malformed input and -4 for rules that fail to load. Main also returns -1
		/// for bad arguments.
		/// </summary>
		private static int Process( ProgramArguments args ) {
			if( !File.Exists( args.Input ) ) {
				Console.Error.WriteLine(
					"The input file \"{0}\" does not exist.",
					args.Input
				);
				return -1;
			}
			if( !File.Exists( args.Rules ) ) {
				Console.Error.WriteLine(
					"The rules file \"{0}\" does not exist.",
					args.Rules
				);
				return -2;
			}

			IEnumerable<QueueStatus> queueStatuses;
			// Queue statuses are read before the rule, so an input error is reported even when the
			// rules file is also bad.
			if( !TryReadQueueStatuses( args.Input, out queueStatuses ) ) {
				return -3;
			}

			IQueueStatusRule rule;
			if( !TryCreateQueueStatusRule( args.Rules, out rule ) ) {
				return -4;
			}

			int unhealthyQueuesCount = QueueStatusRuleProcessor.Process( rule, queueStatuses, Console.Out );
			return unhealthyQueuesCount;
		}

		private static bool TryReadQueueStatuses(
			string file,
			out IEnumerable<QueueStatus> queueStatuses
		) {
			try {
				string xmlInput = File.ReadAllText( file );
				if( !XmlQueuesStatusesParser.TryParse( xmlInput, out queueStatuses ) ) {
					Console.Error.WriteLine( "The input file was in an invalid format." );
					queueStatuses = null;
					return false;
				}
				return true;

			} catch( Exception e ) {
				Console.Error.WriteLine( "Failed to read input file: {0}", e.Message );
				queueStatuses = null;
				return false;
			}
		}

		private static bool TryCreateQueueStatusRule( string file, out IQueueStatusRule rule ) {
			try {
				string rulesXml = File.ReadAllText( file );

				Exception exception;
				// The factory reports its own failures through the out exception. The catch below
				// handles file read errors and anything thrown before the factory's try, such as
				// loading the schema.
				if( !XmlQueueStatusRuleFactory.TryCreate( rulesXml, out rule, out exception ) ) {
					if( exception != null ) {
						Console.Error.WriteLine( "Failed to read rules: {0}", exception.Message );
					} else {
						Console.Error.WriteLine( "Failed to read rules." );
					}
					rule = null;
					return false;
				}
				return true;

			} catch( Exception e ) {
				Console.Error.WriteLine( "Failed to read rules: {0}", e.Message );
				rule = null;
				return false;
			}
		}
	}
}
