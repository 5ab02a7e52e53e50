/*
 * Exception type with the standard message and inner-exception constructors. The protected
 * constructor lets serialization rebuild it, matching the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace XmlStudio.Exceptions
{
	[Serializable]
	public class BadBigXmlReaderStateException : Exception {
		public BadBigXmlReaderStateException() { }
		public BadBigXmlReaderStateException(string message) : base(message) { }
		public BadBigXmlReaderStateException(string message, Exception innerException) : base(message, innerException) { }
		protected BadBigXmlReaderStateException(
		  SerializationInfo info,
		  
        StreamingContext context) : base(info, context) { }
	}
}
