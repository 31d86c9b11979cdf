/*
 * Combines child rules so that a queue is Unhealthy only when no child returns Healthy.
 * NotApplicable children leave the result unchanged, so an empty list, or one where every child is
 * NotApplicable, yields Unhealthy. Every child runs and writes into a private buffer, which is
 * copied to the outer writer only when the combined result is Unhealthy.
 */
using System.IO;
using System.Text;

using DORRINIA.NOC.QueueStatusEvaluator.Queues;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal sealed class AllQueueStatusRule : IQueueStatusRule {
		private readonly IQueueStatusRule[] m_rules;

		internal AllQueueStatusRule( IQueueStatusRule[] rules ) {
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
			var allUnhealthy = true;

			for( int i = 0; i < m_rules.Length; i++ ) {
				var rule = m_rules[ i ];
				var evaluation = rule.Evaluate( queue, logger );
				switch( evaluation ) {
					case RuleResult.Healthy:
						allUnhealthy = false;
						break;
				}
			}

			if( allUnhealthy ) {
				return RuleResult.Unhealthy;
			} else {
				return RuleResult.Healthy;
			}
		}
	}
}
