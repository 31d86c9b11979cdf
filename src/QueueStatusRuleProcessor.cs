/*
 * Evaluates the one rule against each queue in turn and returns how many came out Unhealthy.
 * Healthy and NotApplicable results are not counted, and the rules write their own explanation
 * lines to the given writer.
 */
using System.Collections.Generic;
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;
using DORRINIA.NOC.QueueStatusEvaluator.Rules;

namespace DORRINIA.NOC.QueueStatusEvaluator {
	internal static class QueueStatusRuleProcessor {
		internal static int Process( IQueueStatusRule rule, IEnumerable<QueueStatus> queueStatuses, TextWriter logger ) {
			int unhealthyQueuesCount = 0;
			foreach( var queueStatus in queueStatuses ) {
				var evaluation = rule.Evaluate( queueStatus, logger );
				switch( evaluation ) {
					case RuleResult.Unhealthy:
						unhealthyQueuesCount++;
						break;
				}
			}
			return unhealthyQueuesCount;
		}
	}
}
