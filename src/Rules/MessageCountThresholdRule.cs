/*
 * Marks a queue Unhealthy when its message count reaches the threshold and writes one line. The
 * comparison is inclusive, so a threshold of 1000 fails a queue holding exactly 1000 messages.
 */
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class MessageCountThresholdRule : IQueueStatusRule {
		private readonly long m_messageCount;

		internal MessageCountThresholdRule( long messageCount ) {
			m_messageCount = messageCount;
		}

		RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
			if( queue.MessageCount >= m_messageCount ) {
				logger.WriteLine(
					"The queue \"{0}\" contains {1} messages and exceeds the message count threshold of {2}.",
					queue.Name,
					queue.MessageCount,
					m_messageCount
				);
				return RuleResult.Unhealthy;
			}
			return RuleResult.Healthy;
		}
	}
}
