/*
 * Builds the rule tree from the rules XML. TryCreate validates the text against the rules schema
 * while loading it, then walks the root's children. Queue, regex, default and any elements become
 * top-level rules. Inside them, all, any, maxAge, messageCount and deadMessageCount elements
 * become nested evaluation rules. An exception during loading or building is caught and returned
 * through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal static class XmlQueueStatusRuleFactory {
		internal static bool TryCreate( string xml, out IQueueStatusRule rule, out Exception exception ) {
			// The schema is fetched outside the try, so a failure to load it propagates to the
			// caller instead of coming back through exception.
			var xmlSchema = RulesXmlSchema.XmlSchema;

			try {

				using( var stringReader = new StringReader( xml ) ) {
					var xmlReaderSettings = new XmlReaderSettings();
					xmlReaderSettings.Schemas.Add( xmlSchema );
					// With schema validation on, XDocument.Load throws on a validation error, so
					// an invalid rules file does not reach Parse.
					xmlReaderSettings.ValidationType = ValidationType.Schema;

					using( var xmlReader = XmlReader.Create( stringReader, xmlReaderSettings ) ) {
						var document = XDocument.Load( xmlReader );
						rule = Parse( document );
						exception = null;
						return true;
					}
				}

			} catch( Exception e ) {
				rule = null;
				exception = e;
				return false;
			}
		}

		private static readonly string XmlNs = "http://schemas.talsatro.com/noc/queueStatusEvaluator/rules";

		private static IQueueStatusRule Parse( XDocument document ) {
			var rulesE = document.Root;
			// ToArray runs the lazy CreateRules iterator here, inside TryCreate's try, so its
			// NotImplementedException and any parsing errors are caught there.
			var rules = CreateRules( rulesE )
				.ToArray();

			// A single rule is returned unwrapped. Zero or several rules go into a chain, where
			// document order sets precedence and an empty chain makes every queue NotApplicable.
			if( rules.Length == 1 ) {
				// if there's only one wrapping rule, then just use it directly
				return rules[ 0 ];

			} else {
				// otherwise, wrap them in a chained rule
				IQueueStatusRule rule = new ChainedQueueStatusRule( rules );
				return rule;
			}
		}

		/// <summary>
		/// Maps each direct child of the root, in document order, to a rule. As an iterator, it
		/// does nothing until the caller enumerates it.
		/// </summary>
		private static IEnumerable<IQueueStatusRule> CreateRules( XElement rulesE ) {
			foreach( var ruleE in rulesE.Elements() ) {
				if( ruleE.Name.Equals( XName.Get( "queue", XmlNs ) ) ) {
					var rule = CreateQueueNameRule( ruleE );
					yield return rule;

				} else if( ruleE.Name.Equals( XName.Get( "regex", XmlNs ) ) ) {
					var rule = CreateQueueNameRegexRule( ruleE );
					yield return rule;

				} else if( ruleE.Name.Equals( XName.Get( "default", XmlNs ) ) ) {
					var rule = CreateDefaultRule( ruleE );
					yield return rule;

				} else if( ruleE.Name.Equals( XName.Get( "any", XmlNs ) ) ) {
					// Like default, a top-level any has no name filter and applies to every queue.
					var rule = CreateAnyRule( ruleE );
					yield return rule;

				} else {
					// Elements the schema does not check, such as those outside its namespace,
					// fail here with NotImplementedException.
					var message = DotNetExtensions.FormatInvariant( "Rule not supported: {0}", ruleE.Name.LocalName );
					throw new NotImplementedException( message );
				}
			}
		}

		/// <summary>
		/// Reads the name attribute and treats the first child element as the evaluation rule.
		/// Further children are ignored, and a missing child makes First throw.
		/// </summary>
		private static IQueueStatusRule CreateQueueNameRule( XElement ruleE ) {
			var nameA = ruleE.Attribute( "name" );
			var name = nameA.Value;
			var evaluationE = ruleE.Elements().First();
			var innerRule = CreateEvaluationRule( evaluationE );
			IQueueStatusRule rule = new QueueNameRule( name, innerRule );
			return rule;
		}

		private static IQueueStatusRule CreateQueueNameRegexRule( XElement ruleE ) {
			var patternA = ruleE.Attribute( "pattern" );
			var pattern = patternA.Value;
			// These options make matching case-insensitive and culture-invariant, and Singleline
			// lets . also match newlines.
			var regex = new Regex(
				pattern,
				RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant
			);
			var evaluationE = ruleE.Elements().First();
			var innerRule = CreateEvaluationRule( evaluationE );
			IQueueStatusRule rule = new QueueNameRegexRule( regex, innerRule );
			return rule;
		}

		/// <summary>
		/// A default rule has no name filter, so it judges every queue that reaches it. Placed
		/// last, it catches queues that no earlier rule applied to.
		/// </summary>
		private static IQueueStatusRule CreateDefaultRule( XElement ruleE ) {
			var evaluationE = ruleE.Elements().First();
			var rule = CreateEvaluationRule( evaluationE );
			return rule;
		}

		/// <summary>
		/// Maps one evaluation element to a rule, recursing through all and any so they can nest to
		/// any depth. Element names must match the namespace and case exactly.
		/// </summary>
		private static IQueueStatusRule CreateEvaluationRule( XElement ruleE ) {
			if( ruleE.Name.Equals( XName.Get( "all", XmlNs ) ) ) {
				var rule = CreateAllRule( ruleE );
				return rule;
			} else if( ruleE.Name.Equals( XName.Get( "any", XmlNs ) ) ) {
				var rule = CreateAnyRule( ruleE );
				return rule;
			} else if( ruleE.Name.Equals( XName.Get( "maxAge", XmlNs ) ) ) {
				var rule = CreateMaxAgeThresholdRule( ruleE );
				return rule;
			} else if( ruleE.Name.Equals( XName.Get( "messageCount", XmlNs ) ) ) {
				var rule = CreateMessageCountThresholdRule( ruleE );
				return rule;
			} else if( ruleE.Name.Equals( XName.Get( "deadMessageCount", XmlNs ) ) ) {
				var rule = CreateDeadMessageCountThresholdRule( ruleE );
				return rule;
			} else {
				var message = DotNetExtensions.FormatInvariant( "Rule not supported: {0}", ruleE.Name.LocalName );
				throw new NotImplementedException( message );
			}
		}

		private static IQueueStatusRule CreateAllRule( XElement ruleE ) {
			var rules = ruleE
				.Elements()
				.Select( CreateEvaluationRule )
				.ToArray();
			IQueueStatusRule rule = new AllQueueStatusRule( rules );
			return rule;
		}

		private static IQueueStatusRule CreateAnyRule( XElement ruleE ) {
			var rules = ruleE
				.Elements()
				.Select( CreateEvaluationRule )
				.ToArray();
			IQueueStatusRule rule = new AnyQueueStatusRule( rules );
			return rule;
		}

		private static IQueueStatusRule CreateMessageCountThresholdRule( XElement ruleE ) {
			var thresholdA = ruleE.Attribute( "threshold" );
			// long.Parse uses the current culture and throws on text that is not a whole number or
			// is out of the long range. TryCreate returns that exception.
			var threshold = long.Parse( thresholdA.Value );
			IQueueStatusRule rule = new MessageCountThresholdRule( threshold );
			return rule;
		}

		private static IQueueStatusRule CreateDeadMessageCountThresholdRule( XElement ruleE ) {
			var thresholdA = ruleE.Attribute( "threshold" );
			var threshold = long.Parse( thresholdA.Value );
			IQueueStatusRule rule = new DeadMessageCountThresholdRule( threshold );
			return rule;
		}

		private static IQueueStatusRule CreateMaxAgeThresholdRule( XElement ruleE ) {
			var thresholdA = ruleE.Attribute( "threshold" );
			// TimeSpan.Parse reads forms such as 00:30:00 for thirty minutes or 1.12:00:00 for a
			// day and a half, and a lone number such as 2 means two days.
			var threshold = TimeSpan.Parse( thresholdA.Value );
			IQueueStatusRule rule = new MaxAgeThresholdRule( threshold );
			return rule;
		}
	}
}
