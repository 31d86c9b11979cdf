/*
 * Marks a queue Unhealthy when its dead message count reaches the threshold and writes one line
 * naming the queue. The comparison is inclusive, so a threshold of 5 fails a queue with exactly 5
 * dead messages.
 */
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class DeadMessageCountThresholdRule : IQueueStatusRule {
		private readonly long m_deadMessageCount;

		internal DeadMessageCountThresholdRule( long deadMessageCount ) {
			m_deadMessageCount = deadMessageCount;
		}

		RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
			if( queue.DeadMessageCount >= m_deadMessageCount ) {
				logger.WriteLine(
					"The queue \"{0}\" contains {1} dead messages and exceeds the dead message count threshold of {2}.",
					queue.Name,
					queue.DeadMessageCount,
					m_deadMessageCount
				);
				return RuleResult.Unhealthy;
			}
			return RuleResult.Healthy;
		}
	}
}
