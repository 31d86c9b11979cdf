/*
 * Marks a queue Unhealthy when its max age reaches the threshold and writes one line. The
 * comparison is inclusive, so with a threshold of 00:10:00 an age of exactly ten minutes fails.
 */
using System;
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class MaxAgeThresholdRule : IQueueStatusRule {
		private readonly TimeSpan m_maxAge;

		internal MaxAgeThresholdRule( TimeSpan maxAge ) {
			m_maxAge = maxAge;
		}

		RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
			if( queue.MaxAge >= m_maxAge ) {
				logger.WriteLine(
					"The queue \"{0}\" contains a message with age {1} and exceeds the max age threshold of {2}.",
					queue.Name,
					queue.MaxAge,
					m_maxAge
				);
				return RuleResult.Unhealthy;
			}
			return RuleResult.Healthy;
		}
	}
}
