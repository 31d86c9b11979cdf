/*
 * Parses the input XML into QueueStatus objects. The root element must be queues, and each queue
 * child yields one status built from its name, message-count, dead-message-count and max-age
 * attributes. A missing or unparsable numeric attribute falls back to zero instead of failing.
 * Malformed XML or a missing name makes TryParse return false, and a document with no queue
 * elements gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace DORRINIA.NOC.QueueStatusEvaluator.Queues {
	internal static class XmlQueuesStatusesParser {
		internal static bool TryParse( string xml, out IEnumerable<QueueStatus> queueStatuses ) {
			try {
				var document = XDocument.Parse( xml );
				queueStatuses = ParseDocument( document );
				return queueStatuses != null;
			} catch {
				queueStatuses = null;
				return false;
			}
		}

		private static IEnumerable<QueueStatus> ParseDocument( XDocument document ) {
			// ToArray reads every queue here, so errors in ParseQueue, such as a missing name
			// attribute, surface inside the try block in TryParse.
			var queueStatuses = document
				.XPathSelectElements( "queues/queue" )
				.Select( ParseQueue )
				.ToArray();
			return queueStatuses;
		}

		private static QueueStatus ParseQueue( XElement element ) {
			var nameA = element.Attribute( "name" );
			var name = nameA.Value;
			var messageCount = GetAttributeValue(
				element,
				"message-count",
				long.TryParse,
				0L
			);
			var deadMessageCount = GetAttributeValue(
				element,
				"dead-message-count",
				long.TryParse,
				0L
			);
			var maxAge = GetAttributeValue(
				element,
				"max-age",
				TimeSpan.TryParse,
				TimeSpan.Zero
			);
			var state = new QueueStatus(
				name: name,
				messageCount: messageCount,
				deadMessageCount: deadMessageCount,
				maxAge: maxAge
			);
			return state;
		}

		/// <summary>
		/// For example, max-age="00:05:00" yields five minutes, while max-age="soon" or no
		/// attribute yields TimeSpan.Zero. A max age rule then compares that zero against its
		/// threshold.
		/// </summary>
		private static T GetAttributeValue<T>( XElement element, string name, TryGetFunc<string, T> parser, T defaultValue ) {
			var attribute = element.Attribute( name );
			if( attribute == null ) {
				return defaultValue;
			}

			T parserResult;
			if( !parser( attribute.Value, out parserResult ) ) {
				return defaultValue;
			}

			return parserResult;
		}
	}
}
