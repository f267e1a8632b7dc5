namespace CarGest.View
{
    using System;
    using System.Windows;

    using CarGest.ViewModel;

    using Xceed.Wpf.DataGrid;

    /// <summary>
    /// Logica di interazione per FiltriView.xaml
    /// </summary>
    public partial class FiltriView : Window
    {
        /// <summary>
        ///     La macchina a stati
        /// </summary>
        private FiltriWndViewModel vm;

        /// <summary>
        ///     Evento che aggiorna il contenuto della lista filtri
        /// </summary>
        private event EventHandler LoadData;

        /// <summary>
        /// Registers the row double-click once: a class handler applies to every Xceed DataRow in
        /// the application and cannot be removed, so it hands the double-click to the view model
        /// of the filter window that holds the row.
        /// </summary>
        static FiltriView()
        {
            EventManager.RegisterClassHandler(
                typeof(Xceed.Wpf.DataGrid.DataRow),
                System.Windows.Controls.Control.MouseDoubleClickEvent,
                new System.Windows.Input.MouseButtonEventHandler(OnDataRowMouseDoubleClick));
        }

        private static void OnDataRowMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (Window.GetWindow((DependencyObject)sender) as FiltriView)?.vm?.OnDataRowMouseDoubleClick(sender, e);
        }

        public FiltriView()
        {
            try
            {
                InitializeComponent();

                this.Title = App.FiltriWndTitle;

                vm = new FiltriWndViewModel();

                LoadData += vm.LoadData;

                vm.UnselectedItems += UnselectedItems;
                vm.WindowClosing += RaiseWindowClosing;
                vm.WindowsSaving += RaiseWindowSaving;

                // The filters are loaded before DataContext is set, so the bindings see the filled
                // list as soon as the view model is attached.
                LoadData(this, new EventArgs());

                this.DataContext = this.vm;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                MessageBox.Show(
                    App.InitFiltriWndErr,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Gestore dell'evento di chiusura della finestra
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Parametro dell'evento</param>
        private void RaiseWindowClosing(object sender, EventArgs e)
        {
            // DialogResult is assigned only when it differs from false. Setting it closes a dialog
            // opened with ShowDialog, and it throws when the window was opened with Show; that
            // exception is caught below.
            try
            {
                if (DialogResult != false)
                {
                    DialogResult = false;
                }

                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Gestore dell'evento di salvataggio della finestra
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Parametro dell'evento</param>
        private void RaiseWindowSaving(object sender, EventArgs e)
        {
            try
            {
                // Unlike the report picker, nothing is copied out here. Callers read the chosen
                // filters from elsewhere after DialogResult is true.
                if (DialogResult != true)
                {
                    DialogResult = true;
                }

                // After DialogResult has been set the window is already closing, so this call
                // matters only when DialogResult was already true.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        private void UnselectedItems(object sender, EventArgs e)
        {
            // The view model raises this event when a confirmation is requested with no filter
            // selected.
            MessageBox.Show(App.UnselectedItems, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
