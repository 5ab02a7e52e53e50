/*
 * Offers every named colour of the Colors class as a brush in a combo box and exposes the choice
 * as the CurrentColor dependency property. A colour set from outside selects the listed brush with
 * the same Color; a colour with no name is first inserted at the top of this picker's own list.
 * Selecting in the box writes CurrentColor, which calls the change handler again; its early return
 * ends that round trip.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace XmlStudio.Controls
{
    /// <summary>
    /// Picks a colour from the named colours; CurrentColor is the chosen one.
    /// </summary>
    public partial class ColorPickerControlView
    {
        public static readonly DependencyProperty CurrentColorProperty = DependencyProperty.Register(
            "CurrentColor", typeof(SolidColorBrush), typeof(ColorPickerControlView), new PropertyMetadata(OnCurrentColorChanged));

        /// <summary>
        /// One brush per static property of Colors, read by reflection; the list belongs to each
        /// picker, so an inserted colour appears only in that picker.
        /// </summary>
        private readonly List<SolidColorBrush> colors = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Select(p => new SolidColorBrush((Color)p.GetValue(null))).ToList();

        public ColorPickerControlView()
        {
            InitializeComponent();
            ColorsComboBox.ItemsSource = colors;
        }

        public SolidColorBrush CurrentColor
        {
            get { return (SolidColorBrush)GetValue(CurrentColorProperty); }
            set { SetValue(CurrentColorProperty, value); }
        }

        /// <summary>
        /// Shows the colour given from outside, adding it to the list when it has no name.
        /// </summary>
        private static void OnCurrentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPickerControlView)d;
            var brush = e.NewValue as SolidColorBrush;
            // Stops the round trip: when OnSelectionChanged sets CurrentColor to the selected
            // brush, the callback finds it already selected and returns.
            if (brush == null || picker.ColorsComboBox.SelectedItem == brush)
                return;
            // Matching is by colour value, so an outside brush of a named colour selects the
            // listed brush object, and CurrentColor then becomes that listed brush.
            var listed = picker.colors.FirstOrDefault(c => c.Color == brush.Color);
            if (listed == null)
            {
                listed = brush;
                picker.colors.Insert(0, brush);
                // The list is not an observable collection, so the combo box must be told to
                // re-read it after the insertion.
                picker.ColorsComboBox.Items.Refresh();
            }
            picker.ColorsComboBox.SelectedItem = listed;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentColor = ColorsComboBox.SelectedItem as SolidColorBrush;
        }
    }
}
