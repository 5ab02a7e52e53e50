namespace XmlStudio.Resources.UserControls
{
	using System;
	using System.Windows;

	/// <summary>
	/// Interaction logic for YesNoCancelButtons.xaml
	/// </summary>
	public partial class YesNoCancelButtons
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="YesNoCancelButtons"/> class.
		/// </summary>
		public YesNoCancelButtons()
		{
			// Creates the buttons and wires their XAML Click handlers.
			this.InitializeComponent();
		}

		/// <summary>
		/// Occurs after a Yes-button is clicked
		/// </summary>
		public event EventHandler<RoutedEventArgs> YesClicked;

		/// <summary>
		/// Occurs after a No-button is clicked
		/// </summary>
		public event EventHandler<RoutedEventArgs> NoClicked;

		/// <summary>
		/// Occurs after a Cancel-button is clicked
		/// </summary>
		public event EventHandler<RoutedEventArgs> CancelClicked;

		/// <summary>
		/// Called when [yes clicked].
		/// </summary>
		/// <param name="e">
		/// The e.
		/// </param>
		private void OnYesClicked(RoutedEventArgs e)
		{
			// The local copy means a subscriber removed on another thread after the null check
			// cannot leave it null at the call. With no subscriber the click is ignored.
			var handler = this.YesClicked;
			if (handler != null)
			{
				// Sender is this control, not the button; the button's RoutedEventArgs pass
				// through unchanged.
				handler(this, e);
			}
		}

		/// <summary>
		/// Called when [no clicked].
		/// </summary>
		/// <param name="e">
		/// The e.
		/// </param>
		private void OnNoClicked(RoutedEventArgs e)
		{
			var handler = this.NoClicked;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void OnCancelClicked(RoutedEventArgs e)
		{
			var handler = this.CancelClicked;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void YesButtonClicked(object sender, RoutedEventArgs e)
		{
			this.OnYesClicked(e);
		}

		private void NoButtonClicked(object sender, RoutedEventArgs e)
		{
			this.OnNoClicked(e);
		}

		private void CancelButtonClicked(object sender, RoutedEventArgs e)
		{
			this.OnCancelClicked(e);
		}
	}
}
