namespace CarGest.ViewModel
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using CarGest.Model;

    /// <summary>
    ///     Macchina a stati della finestra di scelta del filtro
    /// </summary>
    public class FiltriWndViewModel : WndViewModel
    {
        public event EventHandler UnselectedItems;

        public filtri[] Filtri { get; private set; }

        public filtri SelectedFiltro { get; set; }

        public void LoadData(object sender, EventArgs e)
        {
            this.Filtri = App.DataEntities.filtri.ToArray();
        }

        /// <summary>
        ///     Il doppio clic su una riga della propria finestra sceglie quel filtro
        /// </summary>
        public void OnDataRowMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement row = (FrameworkElement)sender;
            if (Window.GetWindow(row)?.DataContext == this && row.DataContext is filtri filtro)
            {
                this.SelectedFiltro = filtro;
                this.Save();
            }
        }

        protected override void Save()
        {
            if (this.SelectedFiltro == null)
                this.UnselectedItems?.Invoke(this, EventArgs.Empty);
            else
                base.Save();
        }
    }
}
