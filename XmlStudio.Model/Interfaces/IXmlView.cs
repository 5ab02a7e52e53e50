/*
 * Window-side contract: mouse position, status messages, canvas export and printing, switching to
 * XML or XSD mode from a path, and progress bar control.
 */
using System.Windows;

namespace XmlStudio.Interfaces {
    public interface IXmlView {
        Point GetCurrentMousePosition();

        void Close();

        void AddMessageToStatus(string message);

        void ExportCanvas();

        void PrintCanvas();

        void ChangeMode(ApplicationMode mode);

        void InitXmlMode(string path);

        void InitXsdMode(string path);

        void SetProgressBarVisibility(bool visibility);

        void SetProgressBarValue(int value);
    }
}
