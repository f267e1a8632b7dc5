namespace CarGest
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Windows;

    using CarGest.Model;
    using CarGest.View;
    using CarGest.ViewModel;
    using CarGest.WinForms;

    /// <summary>
    ///     Finestra principale: apre le finestre dei dati, dei filtri e dei report esterni e mostra
    ///     il report scelto.
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        ///     Il visualizzatore del report mostrato
        /// </summary>
        private ReportViewerUserControl report;

        public Window1()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // avviato con il parametro true: importazione da Commesse prima del report
            if (App.UpdateCommesse == true)
                this.UpdateCommesse();

            this.ShowReport(Path.Combine(App.ReportDir, App.SelectedReport), "CarGestConnString");
        }

        /// <summary>
        ///     Elimina la funzione del periodo, che la preparazione dell'importazione ricrea, e
        ///     importa i dati da Commesse.
        /// </summary>
        private void UpdateCommesse()
        {
            string error = "";
            if (!CarGestEntities.DropFunction("fn_DataFineInizioPeriodo", ref error))
            {
                MessageBox.Show(App.DropAndCreateFnDataFineInizioPeriodo + "\n" + error, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (CarGestEntities.UpdateCommesse())
                MessageBox.Show(App.UpdDataSuccessfully, App.UpdData, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(App.UpdDataUnsuccessfully, App.UpdData, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        ///     Mostra il report con le credenziali della stringa di connessione indicata.
        /// </summary>
        private void ShowReport(string reportFile, string connStringName)
        {
            if (!File.Exists(reportFile))
            {
                MessageBox.Show(App.RepFileNotFoundErr + reportFile, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try
            {
                string srv = "", db = "", usr = "", pw = "";
                CarGestEntities.GetConnStringInformation(ConfigurationManager.ConnectionStrings[connStringName].ConnectionString, ref srv, ref db, ref usr, ref pw);
                // il controllo si crea una volta sola; RefreshData chiude il documento precedente
                if (this.report == null)
                {
                    this.report = new ReportViewerUserControl(srv, db, usr, pw, reportFile);
                    this.ReportHost.Child = this.report;
                }
                else
                {
                    this.report.SqlServerName = srv;
                    this.report.DatabaseName = db;
                    this.report.UserId = usr;
                    this.report.Password = pw;
                    this.report.ReportName = reportFile;
                }
                this.report.RefreshData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(App.ReportViewerErr + "\n" + Utility.ShowProperErrorMsg(ex), App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        ///     Apre una finestra dei dati; dopo il salvataggio il report mostra i dati nuovi.
        /// </summary>
        private void ShowDataWindow(Window view)
        {
            view.Owner = this;
            if (view.ShowDialog() == true)
                this.report?.RefreshData();
        }

        private void Addetti_Click(object sender, RoutedEventArgs e)
        {
            this.ShowDataWindow(new AddettiView());
        }

        private void DatiMercato_Click(object sender, RoutedEventArgs e)
        {
            this.ShowDataWindow(new DatiMercatoView());
        }

        private void Lavori_Click(object sender, RoutedEventArgs e)
        {
            this.ShowDataWindow(new LavoriView());
        }

        private void Filtri_Click(object sender, RoutedEventArgs e)
        {
            FiltriView view = new FiltriView { Owner = this };
            if (view.ShowDialog() != true)
                return;

            // il nome del filtro è quello del suo script in Batch_SQL, senza estensione
            string error = "";
            if (CarGestEntities.ApplyFilter(((FiltriWndViewModel)view.DataContext).SelectedFiltro.filtro_descr, ref error))
                this.report?.RefreshData();
            else
                MessageBox.Show(App.FiltroErr + "\n" + error, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void ExtReports_Click(object sender, RoutedEventArgs e)
        {
            ExtReportsView view = new ExtReportsView { Owner = this };
            // i report esterni leggono il database Commesse con l'utente di sola lettura
            if (view.ShowDialog() == true && view.SelectedReport != "")
                this.ShowReport(Path.Combine(App.ExtReportDir, view.SelectedReport), "CommesseUserConnString");
        }

        private void DefaultReport_Click(object sender, RoutedEventArgs e)
        {
            this.ShowReport(Path.Combine(App.ReportDir, App.SelectedReport), "CarGestConnString");
        }

        private void FirstPage_Click(object sender, RoutedEventArgs e)
        {
            this.report?.GoToFirstPage();
        }

        private void PreviousPage_Click(object sender, RoutedEventArgs e)
        {
            this.report?.GoToPreviousPage();
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            this.report?.GoToNextPage();
        }

        private void LastPage_Click(object sender, RoutedEventArgs e)
        {
            this.report?.GoToLastPage();
        }

        private void ExportToPDF_Click(object sender, RoutedEventArgs e)
        {
            this.report?.ExportToPDF();
        }

        private void ExportToExcel_Click(object sender, RoutedEventArgs e)
        {
            this.report?.ExportToExcel();
        }
    }
}
