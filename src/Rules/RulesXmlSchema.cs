/*
 * Loads the rules XSD from the Resources.RulesXsd text once, on first access, and shares it across
 * threads through a Lazy. The validation handler rethrows any schema error. In this Lazy mode an
 * exception thrown while loading is cached and rethrown on later accesses.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Schema;

namespace DORRINIA.NOC.QueueStatusEvaluator.Rules {
	internal static class RulesXmlSchema {
		private static readonly Lazy<XmlSchema> m_xmlSchema
			= new Lazy<XmlSchema>( ReadXmlSchema, LazyThreadSafetyMode.ExecutionAndPublication );

		internal static XmlSchema XmlSchema {
			get { return m_xmlSchema.Value; }
		}

		private static XmlSchema ReadXmlSchema() {
			var validationEventHandlerProc = new ValidationEventHandler(
				( object sender, ValidationEventArgs e ) => {
					if( e.Exception != null ) {
						throw e.Exception;
					}
				}
			);

			using( var stringReader = new StringReader( Resources.RulesXsd ) ) {
				var xmlSchema = XmlSchema.Read( stringReader, validationEventHandlerProc );
				return xmlSchema;
			}
		}
	}
}
