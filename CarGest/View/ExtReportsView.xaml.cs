namespace CarGest.View
{
    using System;
    using System.Windows;

    using CarGest.ViewModel;

    /// <summary>
    /// Logica di interazione per ExtReportsView.xaml
    /// </summary>
    public partial class ExtReportsView : Window
    {
        /// <summary>
        /// The vm.
        /// </summary>
        private ExtReportWndViewModel vm;

        /// <summary>
        ///     Evento che aggiorna il contenuto della lista dei report
        /// </summary>
        private event EventHandler LoadData;

        /// <summary>
        /// The selected report.
        /// </summary>
        public string SelectedReport = "";

        /// <summary>
        /// Registers the row double-click once: a class handler applies to every Xceed DataRow in
        /// the application and cannot be removed, so it hands the double-click to the view model
        /// of the report picker that holds the row.
        /// </summary>
        static ExtReportsView()
        {
            EventManager.RegisterClassHandler(
                typeof(Xceed.Wpf.DataGrid.DataRow),
                System.Windows.Controls.Control.MouseDoubleClickEvent,
                new System.Windows.Input.MouseButtonEventHandler(OnDataRowMouseDoubleClick));
        }

        private static void OnDataRowMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (Window.GetWindow((DependencyObject)sender) as ExtReportsView)?.vm?.OnDataRowMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtReportsView"/> class.
        /// </summary>
        public ExtReportsView()
        {
            try
            {
                this.InitializeComponent();

                this.Title = App.ExtReportWndTitle;

                this.vm = new ExtReportWndViewModel();

                // The event is raised once, before DataContext is assigned. This way the bindings
                // see the loaded report list as soon as the view model is attached.
                this.LoadData += this.vm.LoadData;

                this.vm.UnselectedItems += this.UnselectedItems;
                this.vm.WindowClosing += this.RaiseWindowClosing;
                this.vm.WindowsSaving += this.RaiseWindowSaving;

                this.LoadData(this, new EventArgs());

                this.DataContext = this.vm;
            }
            catch (Exception ex)
            {
                // Here the raw ex.Message is shown instead of Utility.ShowProperErrorMsg.
                MessageBox.Show(
                    ex.Message,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                MessageBox.Show(
                    App.InitExtReportWndErr,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// The window_ loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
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
            try
            {
                // DialogResult is assigned only when it differs from false. Setting it closes a
                // dialog opened with ShowDialog, and it throws when the window was opened with
                // Show; that exception is caught below.
                if (this.DialogResult != false)
                {
                    this.DialogResult = false;
                }

                this.Close();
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
                // Setting DialogResult to true closes the dialog, and execution then continues to
                // read the selected report.
                if (this.DialogResult != true)
                {
                    this.DialogResult = true;
                }

                // If vm.SelectedReport is null the exception is caught below, after DialogResult
                // has already been set to true. Callers read SelectedReport, which keeps "" unless
                // this line succeeds.
                this.SelectedReport = this.vm.SelectedReport.Name;
                this.Close();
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
        /// The unselected items.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void UnselectedItems(object sender, EventArgs e)
        {
            // The view model raises this event when a confirmation is requested with no report
            // selected.
            MessageBox.Show(App.UnselectedExtReport, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
