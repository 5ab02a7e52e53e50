/*
 * Saves the settings dialog's values when OK is pressed. The handler first makes the
 * layout-algorithm combo box write its selection back to its bound source. It then copies each
 * color picker's current color into the matching brush on the shared XmlStudioSettings instance,
 * applies the chosen language to the localization context, and stores the child-expansion count.
 * Finally it closes the dialog with a true result. Settings are written one at a time as the
 * handler runs, with no step that undoes earlier writes.
 */
namespace XmlStudio.Dialogs
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls.Primitives;

    using Settings;

    using Tomers.WPF.Localization;

    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsDialog"/> class.
        /// </summary>
        public SettingsDialog()
        {
            this.InitializeComponent();            
        }

        /// <summary>
        /// Called when [ok clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected virtual void OKClicked(object sender, RoutedEventArgs e)
        {
            // If visible algorithm has been selected via UI commit this.
            var algorithmBinding = this.DefaultLayoutAlgorithmComboBox.GetBindingExpression(Selector.SelectedValueProperty);
            // GetBindingExpression returns null when SelectedValue has no binding, so the commit
            // is skipped instead of calling UpdateSource on null.
            if (algorithmBinding != null)
            {
                // UpdateSource pushes the combo box's current SelectedValue to the bound source
                // now, so the choice is committed when OK is pressed.
                algorithmBinding.UpdateSource();
            }

            XmlStudioSettings.Instance.VertexDefaultFillBrush = this.ForeColorPicker.CurrentColor;
            XmlStudioSettings.Instance.VertexDefaultStrokeBrush = this.StrokeColorPicker.CurrentColor;

            XmlStudioSettings.Instance.HighlightedVertexBackgroundBrush = this.HighlightedVertexBackgroundBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.HighlightedVertexBorderBrush = this.HighlightedVertexBorderBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.HighlightedVertexForegroundBrush = this.HighlightedVertexForegroundBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.SelectedVertexBackgroundBrush = this.SelectedVertexBackgroundBrushColorPicker.CurrentColor;

            XmlStudioSettings.Instance.SemiHighlightedSourceVertexBorderBrush = this.SemiHighlightedSourceVertexBorderBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.SemiHighlightedSourceVertexBackgroundBrush = this.SemiHighlightedSourceVertexBackgroundBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.SemiHighlightedTargetVertexBorderBrush = this.SemiHighlightedTargetVertexBorderBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.SemiHighlightedTargetVertexBackgroundBrush = this.SemiHighlightedTargetVertexBackgroundBrushColorPicker.CurrentColor;

            XmlStudioSettings.Instance.HighlightedEdgeBrush = this.HighlightedEdgeBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.SemiHighlightedInEdgeBrush = this.SemiHighlightedInEdgeBrushColorPicker.CurrentColor;
            XmlStudioSettings.Instance.SemiHighlightedOutEdgeBrush = this.SemiHighlightedOutEdgeBrushColorPicker.CurrentColor;

            XmlStudioSettings.Instance.Language = (LanguageSetting)this.LanguagesComboBox.SelectedValue;
            // The culture is looked up by the name held in the saved language's Value and is then
            // handed to the localization context.
            LanguageContext.Instance.Culture = CultureInfo.GetCultureInfo(XmlStudioSettings.Instance.Language.Value);

            int nodeCountToExpand;
            // Text that does not parse as an int, such as empty text, letters or "3000000000",
            // keeps the previous NodeCountToExpand, while "5" stores 5.
            if (int.TryParse(this.NumberOfChildrenTextBox.Text, out nodeCountToExpand))
            {
                XmlStudioSettings.Instance.NodeCountToExpand = nodeCountToExpand;
            }

            // A true DialogResult lets the code that opened the dialog tell OK apart from a
            // cancel.
            this.DialogResult = true;
            this.Close();
        }
    }
}
