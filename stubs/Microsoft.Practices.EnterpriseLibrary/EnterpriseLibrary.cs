// Stand-in for the Enterprise Library logging and exception handling blocks (no package registry
// serves them): only the members XmlStudio calls, written from its callers.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public static class Logger
    {
        public static readonly LogWriter Writer = new LogWriter();
    }

    /// <summary>
    /// Writes log entries to System.Diagnostics.Trace.
    /// </summary>
    public class LogWriter
    {
        public void Write(object message, string category, int priority, int eventId, TraceEventType severity)
        {
            Trace.WriteLine(string.Format("{0} {1} [{2}, {3}]: {4}", severity, eventId, category, priority, message));
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public interface IExceptionHandler
    {
        Exception HandleException(Exception exception, Guid handlingInstanceId);
    }

    /// <summary>
    /// Runs the handler configured for a policy in the program's appSettings:
    /// "ExceptionPolicy.{name}.Handler" names the handler type (created with a NameValueCollection)
    /// and "ExceptionPolicy.{name}.PostHandlingAction" is None or NotifyRethrow.
    /// </summary>
    public static class ExceptionPolicy
    {
        /// <summary>
        /// True when the caller should rethrow: the policy says NotifyRethrow, or no policy of
        /// that name is configured.
        /// </summary>
        public static bool HandleException(Exception exception, string policyName)
        {
            string handlerType = ConfigurationManager.AppSettings["ExceptionPolicy." + policyName + ".Handler"];
            if (handlerType == null)
            {
                return true;
            }
            var handler = (IExceptionHandler)Activator.CreateInstance(Type.GetType(handlerType, true), new NameValueCollection());
            handler.HandleException(exception, Guid.NewGuid());
            return ConfigurationManager.AppSettings["ExceptionPolicy." + policyName + ".PostHandlingAction"] == "NotifyRethrow";
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Configuration
{
    public class CustomHandlerData
    {
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }
}
