/*
 * Applies the inner rule only to queues whose name matches the regex and returns NotApplicable for
 * the rest, so a chain moves on. IsMatch searches anywhere in the name, so the pattern orders
 * matches billing-orders-retry unless it is anchored with ^ and $.
 */
using System.IO;
using System.Text.RegularExpressions;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class QueueNameRegexRule : IQueueStatusRule {
		private readonly Regex m_queueNameRegex;
		private readonly IQueueStatusRule m_innerRule;

		internal QueueNameRegexRule(
			Regex queueNameRegex,
			IQueueStatusRule innerRule
		) {
			m_queueNameRegex = queueNameRegex;
			m_innerRule = innerRule;
		}

		RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
			var isMatch = m_queueNameRegex.IsMatch( queue.Name );
			if( isMatch ) {
				var result = m_innerRule.Evaluate( queue, logger );
				return result;
			}
			return RuleResult.NotApplicable;
		}
	}
}
