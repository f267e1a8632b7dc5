/*
 * A dialog that exposes three text boxes as properties. The caller fills them, shows the window
 * modally and reads them back after OK.
 */
using System.Windows;

namespace UsUpdateInstallerServiceApp
{
	public partial class OptionsWindow : Window
	{
		public string updateServiceUrl { get => updateServiceUrlTextBox.Text; set => updateServiceUrlTextBox.Text = value; }
		public string downloadFolder { get => downloadFolderTextBox.Text; set => downloadFolderTextBox.Text = value; }
		/// <summary>
		/// 0 se la casella è vuota: App usa allora la frequenza predefinita.
		/// </summary>
		public int checkUpdateFrequency
		{
			// Non-numeric text such as "12a" also reads as 0.
			get => int.TryParse(checkUpdateFrequencyTextBox.Text, out var frequency) ? frequency : 0;
			set => checkUpdateFrequencyTextBox.Text = value.ToString();
		}

		public OptionsWindow()
		{
			InitializeComponent();
		}

		private void okButton_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes the modal window, and ShowDialog returns true.
			DialogResult = true;
		}
	}
}
