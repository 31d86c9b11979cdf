using System;
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;
using DORRINIA.NOC.QueueStatusEvaluator.Rules;

using Xunit;

namespace DORRINIA.NOC.QueueStatusEvaluator.Tests {
	/// <summary>
	/// Builds rules with XmlQueueStatusRuleFactory and judges queues with QueueStatusRuleProcessor,
	/// as Program joins them.
	/// </summary>
	public sealed class RulesTests {
		private static int Evaluate( string entries, out string output, params QueueStatus[] queues ) {
			var xml = "<queueStatusRules xmlns=\"http://schemas.talsatro.com/noc/queueStatusEvaluator/rules\">" + entries + "</queueStatusRules>";
			IQueueStatusRule rule;
			Exception exception;
			Assert.True( XmlQueueStatusRuleFactory.TryCreate( xml, out rule, out exception ), exception?.Message );
			var logger = new StringWriter();
			var unhealthyQueuesCount = QueueStatusRuleProcessor.Process( rule, queues, logger );
			output = logger.ToString();
			return unhealthyQueuesCount;
		}

		private static QueueStatus Queue( string name, long messageCount, long deadMessageCount = 0, int maxAgeMinutes = 0 ) {
			return new QueueStatus( name, messageCount, deadMessageCount, TimeSpan.FromMinutes( maxAgeMinutes ) );
		}

		private static string Lines( params string[] lines ) {
			return string.Concat( Array.ConvertAll( lines, line => line + Environment.NewLine ) );
		}

		[Fact]
		public void FirstApplyingEntryDecides() {
			const string entries = "<queue name=\"Orders\"><messageCount threshold=\"10\" /></queue>"
				+ "<regex pattern=\"^ord\"><messageCount threshold=\"100\" /></regex>";
			string output;
			// ORDERS is failed by the queue entry although the regex entry would pass it; orders-x
			// is passed by the regex entry although the default would fail it.
			Assert.Equal( 2, Evaluate(
				entries + "<default><messageCount threshold=\"1\" /></default>",
				out output,
				Queue( "ORDERS", 50 ), Queue( "orders-x", 50 ), Queue( "other", 50 )
			) );
			Assert.Equal( 0, Evaluate( entries, out output, Queue( "other", 500 ) ) );
			Assert.Equal( "", output );
		}

		[Fact]
		public void ConditionsFailAtTheirThreshold() {
			const string entries = "<default><any><messageCount threshold=\"5\" /><deadMessageCount threshold=\"3\" /><maxAge threshold=\"00:10:00\" /></any></default>";
			string output;
			Assert.Equal( 1, Evaluate( entries, out output, Queue( "q", 5, 3, 10 ), Queue( "p", 4, 2, 9 ) ) );
			Assert.Equal( Lines(
				"The queue \"q\" contains 5 messages and exceeds the message count threshold of 5.",
				"The queue \"q\" contains 3 dead messages and exceeds the dead message count threshold of 3.",
				"The queue \"q\" contains a message with age 00:10:00 and exceeds the max age threshold of 00:10:00."
			), output );
		}

		[Fact]
		public void GroupsCombineTheirChildren() {
			// a: its all entry has a Healthy child, so it passes and its failed child is not written.
			// b and c: the top-level any judges every other queue; its all fails only when the nested
			// any fails too.
			const string entries = "<queue name=\"a\"><all><messageCount threshold=\"5\" /><deadMessageCount threshold=\"5\" /></all></queue>"
				+ "<any><all><messageCount threshold=\"5\" /><any><maxAge threshold=\"00:10:00\" /></any></all></any>";
			string output;
			Assert.Equal( 1, Evaluate( entries, out output, Queue( "a", 10 ), Queue( "b", 10, 0, 60 ), Queue( "c", 10 ) ) );
			Assert.Equal( Lines(
				"The queue \"b\" contains 10 messages and exceeds the message count threshold of 5.",
				"The queue \"b\" contains a message with age 01:00:00 and exceeds the max age threshold of 00:10:00."
			), output );
		}

		[Fact]
		public void RulesBreakingTheSchemaAreRefused() {
			const string xml = "<queueStatusRules xmlns=\"http://schemas.talsatro.com/noc/queueStatusEvaluator/rules\"><queue><messageCount threshold=\"1\" /></queue></queueStatusRules>";
			IQueueStatusRule rule;
			Exception exception;
			Assert.False( XmlQueueStatusRuleFactory.TryCreate( xml, out rule, out exception ) );
			Assert.NotNull( exception );
			Assert.Null( rule );
		}
	}
}
