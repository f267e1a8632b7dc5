/*
 * Code-behind for the window of DatiMercatoWndViewModel: the constructor builds the view model,
 * subscribes the two handlers below to its WindowClosing and WindowsSaving events, then makes it
 * the DataContext. Closing only shuts the window, while saving commits the application-wide
 * App.DataEntities and sets DialogResult to true on success. Construction and save errors are
 * shown as two warning boxes and swallowed.
 */
namespace CarGest.View
{
    using System;
    using System.Data;
    using System.Windows;

    using CarGest.ViewModel;

    using Xceed.Wpf.DataGrid;

    /// <summary>
    ///     Logica di interazione per DatiMercatoView.xaml
    /// </summary>
    public partial class DatiMercatoView : Window
    {
        /// <summary>
        /// Macchina a stati
        /// </summary>
        private DatiMercatoWndViewModel vm;

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        public DatiMercatoView()
        {
            // Any exception skips the rest, so the window still opens but has no view model or
            // DataContext.
            try
            {
                this.InitializeComponent();

                this.Title = App.DatiMercatoWndTitle;

                this.vm = new DatiMercatoWndViewModel();

                this.vm.WindowClosing += this.RaiseWindowClosing;
                this.vm.WindowsSaving += this.RaiseWindowSaving;

                this.DataContext = this.vm;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    Utility.ShowProperErrorMsg(ex),
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                MessageBox.Show(
                    App.InitDatiMercatoWndErr,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Gestore dell'evento di chiusura della finestra
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Parametro dell'evento</param>
        private void RaiseWindowClosing(object sender, EventArgs e)
        {
            // Leaves DialogResult unset, so a ShowDialog caller gets false, and no SaveChanges
            // runs.
            this.Close();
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
                // Commits every change pending in the shared context, including any made outside
                // this window.
                App.DataEntities.SaveChanges();
                // Runs only if SaveChanges did not throw; for a dialog window this also closes it
                // and makes ShowDialog return true.
                this.DialogResult = true;
            }
            catch (EntityException ex)
            {
                // The exception text comes first, then the fixed save message. DialogResult is not
                // set, so the window stays open for another attempt.
                MessageBox.Show(
                    Utility.ShowProperErrorMsg(ex),
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                MessageBox.Show(
                    App.SaveDatiMercatoWndErr,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    Utility.ShowProperErrorMsg(ex),
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                MessageBox.Show(
                    App.SaveDatiMercatoWndErr,
                    App.WndTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }
    }
}
