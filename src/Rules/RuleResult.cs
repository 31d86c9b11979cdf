/*
 * Holds a rule's outcome, where NotApplicable means the rule did not judge the queue.
 */
namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal enum RuleResult {
		Healthy,
		Unhealthy,
		NotApplicable
	}
}
