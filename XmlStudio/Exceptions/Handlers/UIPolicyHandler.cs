/*
 * Enterprise Library exception handler, registered as a custom handler type, that shows the
 * exception's message in a modal message box and then returns the same exception object to the
 * handling pipeline.
 */
using System;
using System.Collections.Specialized;

using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

using System.Windows;

namespace XmlStudio.Exceptions.Handlers
{
    [ConfigurationElementType(typeof(Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Configuration.CustomHandlerData))]
    public class UIPolicyHandler : IExceptionHandler
    {
        public System.Exception HandleException(System.Exception exception, System.Guid correlationID)
        {
            MessageBoxResult result = ShowThreadExceptionDialog(exception);

            if (result == MessageBoxResult.Cancel)
                Application.Current.Shutdown();

            return exception;
        }



        /// <summary>
        /// Enterprise Library passes a custom handler's configured attributes through this
        /// NameValueCollection; this handler reads none of them.
        /// </summary>
        public UIPolicyHandler(NameValueCollection ignore)
        {
        }

        private MessageBoxResult ShowThreadExceptionDialog(Exception e)
        {
            string errorMsg = e.Message;

            // Only the message text is shown, without the exception type, stack trace or inner
            // exceptions.
            return MessageBox.Show(errorMsg, "Application Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
