using System.Linq;

namespace XmlStudio.Utilities
{
    /// <summary>
    /// The static class contains constants that are used in logging.
    /// </summary>
    public static class Logging
    {
        /// <summary>
        /// Indicates entering in a method.
        /// </summary>
        public static readonly string LogEnterString = "Entering";

        /// <summary>
        /// Indicates exiting from a method.
        /// </summary>
        public static readonly string LogExitString = "Exiting";
    }
}
