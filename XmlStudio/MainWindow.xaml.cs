/*
 * Hosts one document view in a ribbon window, in either XML or XSD mode, and implements IXmlView
 * for it. Each mode is built from a model, a controller from ControllerFactory and a view model,
 * which becomes the DataContext and the sink for every command binding. Loading a path through
 * InitXmlMode or InitXsdMode replaces the view model. The old one is detached from
 * viewModel_PropertyChanged and cleaned up, then the command bindings are rebuilt so none still
 * points at it. Printing and export render the ExportArea border, and their exceptions go through
 * the "UIPolicy" exception policy. The window registers itself with App on construction and
 * unregisters when a close is not cancelled.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Fluent;
using WPFExtensions.ViewModel.Commanding;
using XmlStudio;
using XmlStudio.Controllers;
using XmlStudio.Controllers.Interfaces;
using Microsoft.Win32;
using XmlStudio.Interfaces;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using XmlStudio.Models;
using XmlStudio.ViewModel;

namespace XmlStudio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow, IXmlView
    {
		/// <summary>
		/// Enterprise Library policy used by PrintCanvas and ExportCanvas; HandleException returns
		/// whether the caught exception should be rethrown.
		/// </summary>
		private static readonly string defaultExceptionPolicy = "UIPolicy";
		/// <summary>
		/// Field initializers give both fields empty models; the path constructor, InitXsdMode and
		/// ChangeMode replace them later.
		/// </summary>
		private IXmlModel xmlModel = ModelFactory.CreateXmlModel();
		private IXsdModel xsdModel = ModelFactory.CreateXsdModel();
		/// <summary>
		/// InitXsdMode keeps an existing controller and swaps its model with SetModel, while
		/// InitXmlMode always creates a new controller.
		/// </summary>
		private IController controller;
		/// <summary>
		/// Declared as XmlViewModel, but InitXsdMode and the XSD constructor branch store an
		/// XsdViewModel here, so one reference serves as the command sink in both modes.
		/// </summary>
		private XmlViewModel viewModel;
        private App application;
        /// <summary>
        /// Builds the controller and view model on the empty field-initialized models. Unlike the
        /// path constructor, it subscribes to PropertyChanged and binds commands after the switch.
        /// </summary>
        public MainWindow(App application, ApplicationMode mode)
        {
            InitializeComponent();
			// Attached here, not in XAML: setting the slider's range raises ValueChanged before
			// svCanvas exists.
			zoomSlider.ValueChanged += zoomSlider_ValueChanged;
			Logger.Writer.Write("Starting XmlStudio.", "MainWindow", 10, 1, TraceEventType.Information);
            this.application = application;
            // Registers with App so the application can track open windows; OnClosing removes the
            // registration.
            this.application.AddWindow(this);
            switch (mode)
            {
                case ApplicationMode.Xml:
					controller = ControllerFactory.CreateController(xmlModel, this);
					viewModel = new XmlViewModel(this.application, controller, xmlModel, this);
                    // The view model becomes the binding source for the XAML; the XSD branch below
                    // does the same.
                    this.DataContext = viewModel;

                    break;
                case ApplicationMode.Xsd:
					controller = ControllerFactory.CreateController(xsdModel, this);
                    viewModel = new XsdViewModel(this.application, controller, xsdModel, this);
                    this.DataContext = viewModel;
                    break;
                default:
                    break;
            }
			// Lets changes to the validation flags refresh CanExecute; see
			// viewModel_PropertyChanged.
			viewModel.PropertyChanged += viewModel_PropertyChanged;
			SetCommandBindings();
        }

		protected override void OnContextMenuOpening(ContextMenuEventArgs e)
		{
			base.OnContextMenuOpening(e);
		}

		protected override void OnContextMenuClosing(ContextMenuEventArgs e)
		{
			base.OnContextMenuClosing(e);
		}

        /// <summary>
        /// Loads a document from path; InitXmlMode and InitXsdMode do the subscription and command
        /// binding themselves, so nothing follows the switch.
        /// </summary>
        public MainWindow(App application, string path, ApplicationMode mode)
        {
            InitializeComponent();
			zoomSlider.ValueChanged += zoomSlider_ValueChanged;
			Logger.Writer.Write("Starting XmlStudio.", "MainWindow", 10, 1, TraceEventType.Information);
            this.application = application;
            this.application.AddWindow(this);
            switch (mode)
            {
				case ApplicationMode.Xml:
					InitXmlMode( path );
                    break;
				case ApplicationMode.Xsd:
					InitXsdMode( path );
                    break;
                default:
                    break;
            }
        }

		/// <summary>
		/// Always creates a new model and controller for the path. The previous view model is
		/// detached and cleaned up before the new one is bound, so only one view model handles
		/// PropertyChanged at a time.
		/// </summary>
		public void InitXmlMode(string path) {
			xmlModel = ModelFactory.CreateXmlModel( path );
            controller = ControllerFactory.CreateController( xmlModel, this);
			if (viewModel != null)
			{
				viewModel.PropertyChanged -= viewModel_PropertyChanged;
				viewModel.Cleanup();
			}

			viewModel = new XmlViewModel( application, controller, xmlModel, this);
			viewModel.PropertyChanged += viewModel_PropertyChanged;

			this.DataContext = viewModel;
			// Rebuilds the bindings because each one holds the view model instance that existed
			// when it was created.
			SetCommandBindings();
		}

		public void InitXsdMode(string path) {
			xsdModel = ModelFactory.CreateXsdModel(path);
			// Both model fields now reference the same XSD model.
			xmlModel = xsdModel;
			// The first load creates a controller; later loads keep the existing controller and
			// only hand it the new model.
			if (controller == null)
			{
				controller = ControllerFactory.CreateController( xsdModel, this);
			}
			else {
				controller.SetModel(xsdModel);
			}
			if (viewModel != null)
			{
				viewModel.PropertyChanged -= viewModel_PropertyChanged;
				// Bindings are removed before the old view model is cleaned up, so no command
				// routes to it during Cleanup; SetCommandBindings clears them again anyway.
				this.CommandBindings.Clear(); 
				viewModel.Cleanup();
			}

			viewModel = new XsdViewModel( application, controller, xsdModel, this);
			viewModel.PropertyChanged += viewModel_PropertyChanged;

			this.DataContext = viewModel;
			SetCommandBindings();
		}

		/// <summary>
		/// Repoints each existing binding at the current viewModel without recreating it. The
		/// foreach casts every entry to CommandSinkBinding, so a plain CommandBinding in the
		/// collection would throw InvalidCastException.
		/// </summary>
		private void UpdateCommandSink()
		{
			foreach (CommandSinkBinding causeBinding in this.CommandBindings)
			{
				if (causeBinding != null) {
					causeBinding.CommandSink = viewModel;
				}
			}
		}


		/// <summary>
		/// Clears the collection and then binds every command to the current viewModel. It must run
		/// after each view model swap. The XsdViewModel commands are added in XML mode too; the
		/// sink decides whether they can execute.
		/// </summary>
		private void SetCommandBindings() {
			this.CommandBindings.Clear();
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.RelayoutCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = ApplicationCommands.New, CommandSink = viewModel });
            this.CommandBindings.Add(new CommandSinkBinding { Command = ApplicationCommands.Open, CommandSink = viewModel });
            this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ExitCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ExpandNodeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ExpandNodeWithSubtreeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.CollapseNodeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.EditXmlNodeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.EditXmlElementCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SaveXmlElementCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SaveVisualizationCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = ApplicationCommands.Undo, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = ApplicationCommands.Redo, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SaveDocumentCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SaveDocumentAsCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.EditTextNodeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SettingsCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.AddChildElementCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.AddChildTextNodeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.CreateRootElementCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.RemoveNodeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ExpandAllCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = ApplicationCommands.Close, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ValidateXsdCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.CancelValidateXsdCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ValidateDtdCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.CancelValidateDtdCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SelectNodesCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ExportCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = ApplicationCommands.Print, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ChangeColorCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.ChangeAppearanceCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.MoveNodeLeftCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.MoveNodeRightCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SelectSubtreeForCopyingCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.SelectSubtreeForMovingCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.PasteSubtreeCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.AttachDtdCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XmlViewModel.RemoveDtdCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XsdViewModel.CreateXsdElementCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XsdViewModel.EditXsdElementCommand, CommandSink = viewModel });
			this.CommandBindings.Add(new CommandSinkBinding { Command = XsdViewModel.CheckXsdCommand, CommandSink = viewModel });
		}
		/// <summary>
		/// Sets visibility of progress bar in status bar
		/// </summary>
		/// <param name="visibility"></param>
		public void SetProgressBarVisibility(bool visibility)
		{
			// When false the bar is Collapsed rather than Hidden, so it takes no space in the
			// status bar.
			if (visibility)
			{
				this.ProgressBar.Visibility = Visibility.Visible;
			}
			else
				this.ProgressBar.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Sets value of progress bar in status bar
		/// </summary>
		/// <param name="value"></param>
		public void SetProgressBarValue(Int32 value)
		{
			// The value is applied as given; the bar's Minimum and Maximum decide how it displays.
			this.ProgressBar.Value = value;
		}

		/// <summary>
		/// Change application mode
		/// </summary>
		/// <param name="mode">Application mode</param>
		public void ChangeMode(ApplicationMode mode)
		{
			// Creates a fresh empty model for the mode and hands it to the existing controller.
			// The view model, DataContext and bindings stay as they are, and any other mode value
			// changes nothing. A controller must already exist.
			switch (mode)
			{
				case ApplicationMode.Xml:
					xmlModel = ModelFactory.CreateXmlModel();
					controller.SetModel(xmlModel);
					break;
				case ApplicationMode.Xsd:
					xsdModel = ModelFactory.CreateXsdModel();
					controller.SetModel(xsdModel);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Get mouse position relative to entire desktop
		/// </summary>
		/// <returns>Mouse position relative to desktop</returns>
		public Point GetCurrentMousePosition()
		{
			// GetPosition returns window-relative device-independent units; PointToScreen converts
			// them to screen pixel coordinates.
			Point relativeMousePosition = Mouse.GetPosition(this);
			return this.PointToScreen(relativeMousePosition);
		}

		/// <summary>
		/// Prints graph
		/// </summary>
		public void PrintCanvas() {
			PrintDialog printDialog = new PrintDialog();
			Border exportArea = ExportArea;
			// Saved so the finally block can restore the on-screen zoom whether printing succeeds,
			// fails or is cancelled.
			Transform originalVisualTransform = exportArea.LayoutTransform;
			try
			{
				if (printDialog.ShowDialog() == true)
				{
					PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
					// The smaller of the two ratios keeps the aspect ratio and fits both sides.
					// For example, a 700×1000 imageable area and a 1400×1000 canvas give min(0.5,
					// 1.0) = 0.5.
					double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / exportArea.ActualWidth, capabilities.PageImageableArea.ExtentHeight / exportArea.ActualHeight);
					exportArea.LayoutTransform = new ScaleTransform(scale, scale);
					Size sz = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
					// Measure and Arrange lay the scaled border out at page size, offset to the
					// imageable origin, so the margins are kept when the visual is printed.
					exportArea.Measure(sz);
					exportArea.Arrange(new Rect(new Point(capabilities.PageImageableArea.OriginWidth, capabilities.PageImageableArea.OriginHeight), sz));
					exportArea.UpdateLayout();
					printDialog.PrintVisual(exportArea, this.Title);

				}
			}
			catch (Exception ex)
			{
				// `throw;` rethrows with the original stack trace when the policy asks for it;
				// otherwise the exception is swallowed after handling.
				bool rethrow = ExceptionPolicy.HandleException(ex, defaultExceptionPolicy);
				if (rethrow) {
					throw;
				}
			}
			finally
			{
				// Printing relaid out the live element, so the original transform is put back
				// here.
				exportArea.LayoutTransform = originalVisualTransform;
			}
		}

		/// <summary>
		/// Export graph to file
		/// </summary>
		public void ExportCanvas()
		{
			Border exportArea = ExportArea;
			// The background and transform are both changed for rendering and restored in finally.
			Brush oldBackground = exportArea.Background;
			Transform originalVisualTransform = exportArea.LayoutTransform;
			try
			{
				SaveFileDialog files = new SaveFileDialog
				{
					Title = "Export",
					Filter = "JPEG (*.jpg)|*.jpg|BMP (*.bmp)|*.bmp|PNG (*.png)|*.png|TIFF (*.tiff)|*.tiff|GIF (*.gif)|*.gif|XPS *.xps|*.xps",
					FilterIndex = 1, RestoreDirectory = true
				};
				if (files.ShowDialog() == true)
				{
					string path = files.FileName;
					string extension = System.IO.Path.GetExtension(path);
					// Lowercasing lets names such as "diagram.PNG" match the encoder checks.
					extension = extension.ToLower();
					BitmapEncoder encoder = null;
					if (extension == ".jpg")
					{
						encoder = new JpegBitmapEncoder();
					}
					else if (extension == ".bmp")
					{
						encoder = new BmpBitmapEncoder();
					}
					else if (extension == ".png")
					{
						encoder = new PngBitmapEncoder();
					}
					else if (extension == ".tiff")
					{
						encoder = new TiffBitmapEncoder();
					}
					else if (extension == ".gif")
					{
						encoder = new GifBitmapEncoder();
					}
					else if (extension == ".xps")
					{
						// A null encoder selects the XPS branch below.
						encoder = null;
					}
					else
						return;
					// Removing the zoom transform exports at 1:1 size. The white brush keeps
					// transparent areas from turning black in formats without alpha, such as JPEG
					// and BMP.
					exportArea.LayoutTransform = null;
					exportArea.Background = new SolidColorBrush(Colors.White);
					Size size = new Size(exportArea.ActualWidth, exportArea.ActualHeight);
					if (encoder != null)
					{
						exportArea.UpdateLayout();
						// At 96 DPI one pixel equals one device-independent unit. The cast
						// truncates, so a width of 812.6 becomes 812 pixels.
						RenderTargetBitmap renderTarget = new RenderTargetBitmap((Int32)size.Width, (Int32)size.Height, 96, 96, PixelFormats.Default);
						renderTarget.Render(exportArea);
						encoder.Frames.Add(BitmapFrame.Create(renderTarget));
						// File.Create overwrites an existing file at the chosen path.
						using (FileStream outFileStream = File.Create(path))
						{
							encoder.Save(outFileStream);
						}
						exportArea.UpdateLayout();
					}
					else
					{
						exportArea.UpdateLayout();
						// FileMode.Create replaces any existing file. The inner using disposes the
						// XpsDocument before its package, so the document is written out before
						// the package closes.
						using (Package package = Package.Open(path, FileMode.Create))
						using (XpsDocument doc = new XpsDocument(package))
						{
							XpsDocumentWriter xw = XpsDocument.CreateXpsDocumentWriter(doc);
							xw.Write(exportArea);
						}
						exportArea.UpdateLayout();
					}
				}
			}
			catch (Exception ex)
			{
				bool rethrow = ExceptionPolicy.HandleException(ex, defaultExceptionPolicy);
				if (rethrow) {
					throw;
				}
			}
			finally
			{
				// Restores zoom and background even when export throws or the dialog is cancelled.
				exportArea.LayoutTransform = originalVisualTransform;
				exportArea.Background = oldBackground;
			}
		}

		/// <summary>
		/// Changes CanExecute for conditional validation button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the two validation flags matter here. InvalidateRequerySuggested makes WPF
			// query CanExecute for all commands again, so the validate and cancel buttons update
			// as validation starts and stops.
			switch (e.PropertyName)
			{
				case "ValidatingXsd":
				case "ValidatingDtd":
					CommandManager.InvalidateRequerySuggested();
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// base.OnClosing raises the Closing event; if a handler cancels it, the window stays
		/// registered with App.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (!e.Cancel)
			{
				application.RemoveWindow(this);
			}
		}

		/// <summary>
		/// Shuts down the whole application, not just this window.
		/// </summary>
		protected void ExitCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			App.Current.Shutdown();
		}

		/// <summary>
		/// Scales the scroll offsets by the zoom ratio so the same content stays at the viewport
		/// edge. For example, an offset of 300 at zoom 1.0 becomes 600 at zoom 2.0.
		/// </summary>
		private void zoomSlider_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<Double> e)
		{
			if (e.OldValue != 0)
			{
				svCanvas.ScrollToHorizontalOffset(svCanvas.HorizontalOffset / e.OldValue * e.NewValue);
				svCanvas.ScrollToVerticalOffset(svCanvas.VerticalOffset / e.OldValue * e.NewValue);
			}
			else
			{
				// An old value of zero would divide by zero, so the offset is multiplied by the
				// new value directly.
				svCanvas.ScrollToHorizontalOffset(svCanvas.HorizontalOffset * e.NewValue);
				svCanvas.ScrollToVerticalOffset(svCanvas.VerticalOffset * e.NewValue);
			}
			
		}

		private void OnStatusTextBoxTextChanged(Object sender, TextChangedEventArgs e)
		{
			// Keeps the newest status line in view after each append.
			StatusTextBox.ScrollToEnd();
		}

		public void AddMessageToStatus(string message)
		{
			// BeginInvoke lets callers on any thread post a message; the append runs later on the
			// UI thread and the caller does not wait for it.
			base.Dispatcher.BeginInvoke((Action)delegate
			{
				lock (this.StatusTextBox)
				{
					StatusTextBox.AppendText(String.Format("{0}\n", message));
					// Once the box passes 500 lines it is emptied completely rather than trimmed,
					// so all earlier messages are lost.
					if (StatusTextBox.LineCount > 500)
					{
						StatusTextBox.Clear();
					}
				}
			});
		}

		#region IXmlView Members

		/// <summary>
		/// Explicit IXmlView member forwards to Window.Close, which goes through OnClosing and its
		/// unregistering.
		/// </summary>
		void IXmlView.Close() { Close(); }

		#endregion
	}
}
