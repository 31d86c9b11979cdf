/*
 * Judges one queue and writes any explanation lines to the given writer.
 */
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal interface IQueueStatusRule {
		RuleResult Evaluate( QueueStatus queue, TextWriter logger );
	}
}
