using XmlStudio.Interfaces;
using XmlStudio.Controllers.Interfaces;

namespace XmlStudio.Controllers
{
    /// <summary>
    /// Factory class for controllers.
    /// </summary>
    public static class ControllerFactory
    {
        /// <summary>
        /// Creates an instance of the default xml controller.
        /// </summary>
        /// <param name="model">Xml model.</param>
        /// <param name="view">Xml view.</param>
        /// <returns>Default xml controller.</returns>
        public static IController CreateController(IXmlModel model, IXmlView view)
        {
            // Overload resolution uses the static type of the model argument, so a model typed as
            // IXsdModel goes to the other overload.
            return new Controller(model, view);
        }

        /// <summary>
        /// Creates an instance of the default xsd controller.
        /// </summary>
        /// <param name="model">Xsd model.</param>
        /// <param name="view">Xml view.</param>
        /// <returns>Default xml controller.</returns>
        public static IController CreateController(IXsdModel model, IXmlView view)
        {
            // Both overloads create the same Controller type, and only the model interface passed
            // to its constructor differs.
            return new Controller(model, view);
        }
    }
}
