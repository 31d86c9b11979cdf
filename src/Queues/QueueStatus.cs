/*
 * Holds an immutable snapshot of one queue as read from the input XML. Its counts and age are zero
 * when the parser found the attribute missing or unparsable.
 */
using System;

namespace DORRINIA.NOC.QueueStatusEvaluator.Queues {
	internal sealed class QueueStatus {
		internal readonly string Name;
		internal readonly long MessageCount;
		internal readonly long DeadMessageCount;
		internal readonly TimeSpan MaxAge;

		internal QueueStatus( string name, long messageCount, long deadMessageCount, TimeSpan maxAge ) {
			Name = name;
			MessageCount = messageCount;
			DeadMessageCount = deadMessageCount;
			MaxAge = maxAge;
		}
	}
}
