namespace CarGest.ViewModel
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    ///     Macchina a stati della finestra di scelta del report esterno
    /// </summary>
    public class ExtReportWndViewModel : WndViewModel
    {
        public event EventHandler UnselectedItems;

        /// <summary>
        ///     I report (.rpt) della cartella App.ExtReportDir
        /// </summary>
        public FileInfo[] Reports { get; private set; }

        public FileInfo SelectedReport { get; set; }

        public void LoadData(object sender, EventArgs e)
        {
            this.Reports = new DirectoryInfo(App.ExtReportDir).GetFiles("*.rpt");
        }

        /// <summary>
        ///     Il doppio clic su una riga della propria finestra sceglie quel report
        /// </summary>
        public void OnDataRowMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement row = (FrameworkElement)sender;
            if (Window.GetWindow(row)?.DataContext == this && row.DataContext is FileInfo report)
            {
                this.SelectedReport = report;
                this.Save();
            }
        }

        protected override void Save()
        {
            if (this.SelectedReport == null)
                this.UnselectedItems?.Invoke(this, EventArgs.Empty);
            else
                base.Save();
        }
    }
}
