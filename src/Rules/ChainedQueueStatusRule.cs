/*
 * Tries child rules in order and returns the first Healthy or Unhealthy result, skipping
 * NotApplicable ones, so earlier rules take precedence. If no child applies, or the list is empty,
 * the result is NotApplicable and the queue is not counted.
 */
using System.IO;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class ChainedQueueStatusRule : IQueueStatusRule {
		private readonly IQueueStatusRule[] m_rules;

		internal ChainedQueueStatusRule( IQueueStatusRule[] rules ) {
			m_rules = rules;
		}

		RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
			for( int i = 0; i < m_rules.Length; i++ ) {
				var rule = m_rules[ i ];
				var evaluation = rule.Evaluate( queue, logger );
				switch( evaluation ) {
					case RuleResult.Healthy:
					case RuleResult.Unhealthy:
						return evaluation;
				}
			}
			return RuleResult.NotApplicable;
		}
	}
}
