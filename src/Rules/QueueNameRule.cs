/*
 * Applies the inner rule only to queues whose name equals the configured name, ignoring case under
 * invariant culture, so Orders also matches ORDERS. Other queues get NotApplicable, which lets a
 * surrounding chain move on to its next rule.
 */
using System;
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class QueueNameRule : IQueueStatusRule {
		private static readonly StringComparer m_queueNameComparer = StringComparer.InvariantCultureIgnoreCase;
		private readonly string m_queueName;
		private readonly IQueueStatusRule m_innerRule;

		internal QueueNameRule(
			string queueName,
			IQueueStatusRule innerRule
		) {
			m_queueName = queueName;
			m_innerRule = innerRule;
		}

		RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
			var isMatch = m_queueNameComparer.Equals( m_queueName, queue.Name );
			if( isMatch ) {
				var result = m_innerRule.Evaluate( queue, logger );
				return result;
			}
			return RuleResult.NotApplicable;
		}
	}
}
