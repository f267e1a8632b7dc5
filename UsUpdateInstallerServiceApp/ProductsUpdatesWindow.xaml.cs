/*
 * Lists product updates in a grid and returns the user's choice as a dialog result. The window is
 * its own binding source. Changing the selection also notifies canInstallSelectedUpdate so bound
 * controls refresh.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UsUpdateServiceApp.ApiModel;

namespace UsUpdateInstallerServiceApp
{
	public partial class ProductsUpdatesWindow : Window, System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged([CallerMemberName] string name = null)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
		}

		private System.Collections.Generic.List<ProductUpdate> _updates;
		/// <summary>
		/// The setter notifies on every assignment, even of the same list. Changing the list's
		/// contents in place raises nothing.
		/// </summary>
		public System.Collections.Generic.List<ProductUpdate> updates { get { return _updates; } set { _updates = value; OnPropertyChanged("updates"); } }
		private ProductUpdate _selectedUpdate;
		public ProductUpdate selectedUpdate
		{
			get { return _selectedUpdate; }
			set
			{
				// Reselecting the same object raises no notifications.
				if (!object.ReferenceEquals(_selectedUpdate, value))
				{
					_selectedUpdate = value;
					OnPropertyChanged("selectedUpdate");
					// canInstallSelectedUpdate has no setter, so its change must be announced
					// here.
					OnPropertyChanged("canInstallSelectedUpdate");
				}
			}
		}

		public bool canInstallSelectedUpdate
		{
			get
			{
				// Any non-blank status, whatever its text, makes the update not installable.
				if (selectedUpdate != null && string.IsNullOrWhiteSpace(selectedUpdate.status))
				{
					return true;
				}

				return false;
			}
		}


		public ProductsUpdatesWindow()
		{
			InitializeComponent();
			this.DataContext = this;
			productsUpdatesDataGrid.DataContext = this;
			// Writing the field bypasses the setter, so no notifications fire during construction.
			_selectedUpdate = null;

		}

		private void closeButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			this.Close();
		}

		private void installButton_Click(object sender, RoutedEventArgs e)
		{
			if (selectedUpdate == null)
			{
				MessageBox.Show("Selezionare un elemento dalla lista.", "Servizio aggiornamenti DRAROTEC", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return;
			}

			// True tells the caller that selectedUpdate holds the chosen update.
			DialogResult = true;
			this.Close();
		}
	}
}
