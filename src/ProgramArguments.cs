/*
 * Holds the two file paths that TryParse has already checked as non-empty.
 */
namespace DORRINIA.NOC.QueueStatusEvaluator {
	internal sealed class ProgramArguments {
		internal readonly string Input;
		internal readonly string Rules;

		internal ProgramArguments(
			string input,
			string rules
		) {
			this.Input = input;
			this.Rules = rules;
		}
	}
}
