/*
 * Combines child rules so that a queue is Unhealthy when at least one child returns Unhealthy.
 * Otherwise the queue is Healthy, which includes an empty list and NotApplicable children. Every
 * child runs even after a failure, and the buffered messages reach the outer writer only when the
 * combined result is Unhealthy, so all failing children are reported together.
 */
using System.IO;
using System.Text;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class AnyQueueStatusRule : IQueueStatusRule {
		private readonly IQueueStatusRule[] m_rules;

		internal AnyQueueStatusRule( IQueueStatusRule[] rules ) {
			m_rules = rules;
		}

		RuleResult IQueueStatusRule.Evaluate( QueueStatus queue, TextWriter logger ) {
			var ruleLoggerBuffer = new StringBuilder();
			using( var ruleLogger = new StringWriter( ruleLoggerBuffer ) ) {

				var evaluation = EvaluateRules( queue, ruleLogger );
				if( evaluation == RuleResult.Unhealthy ) {
					logger.Write( ruleLoggerBuffer.ToString() );
				}
				return evaluation;
			}
		}

		private RuleResult EvaluateRules( QueueStatus queue, StringWriter logger ) {
			bool passed = true;

			for( int i = 0; i < m_rules.Length; i++ ) {
				var rule = m_rules[ i ];
				var evaluation = rule.Evaluate( queue, logger );
				switch( evaluation ) {
					case RuleResult.Unhealthy:
						passed = false;
						break;
				}
			}

			if( passed ) {
				return RuleResult.Healthy;
			} else {
				return RuleResult.Unhealthy;
			}
		}
	}
}
