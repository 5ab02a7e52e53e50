/*
 * Gives each test its own folder under the temp directory, named by a new GUID, writes text files
 * into it and opens XML through the same model and controller factories the program uses. Dispose
 * first moves the current directory to the temp path, because Windows will not delete a folder
 * that is the working directory, then deletes the folder with everything in it.
 */
using System;
using System.IO;
using XmlStudio.Controllers;
using XmlStudio.Controllers.Interfaces;
using XmlStudio.Interfaces;
using XmlStudio.Models;

namespace XmlStudio.Tests
{
    /// <summary>
    /// Writes small files into a folder of its own and opens them the way the program does.
    /// </summary>
    public sealed class TestFiles : IDisposable
    {
        public TestFiles()
        {
            Folder = Path.Combine(Path.GetTempPath(), "XmlStudio.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; }

        public string Write(string name, string content)
        {
            string path = Path.Combine(Folder, name);
            // An existing file of the same name is overwritten, so repeated OpenXml calls on one
            // instance all reuse doc.xml.
            File.WriteAllText(path, content);
            return path;
        }

        public IController OpenXml(string content, out IXmlModel model)
        {
            model = ModelFactory.CreateXmlModel();
            IController controller = ControllerFactory.CreateController(model, null);
            controller.OpenXmlFile(Write("doc.xml", content));
            return controller;
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(Folder, true);
        }
    }
}
