namespace CarGest.ViewModel
{
    using System;
    using System.Windows.Input;

    using CarGest.Classes;

    /// <summary>
    ///     Macchina a stati comune alle finestre: i pulsanti Salva e Chiudi chiedono alla vista,
    ///     con gli eventi WindowsSaving e WindowClosing, di salvare o di chiudersi.
    /// </summary>
    public class WndViewModel
    {
        public WndViewModel()
        {
            this.SaveCommand = new RelayCommand(this.Save);
            this.CloseCommand = new RelayCommand(() => this.WindowClosing?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler WindowClosing;

        public event EventHandler WindowsSaving;

        public ICommand SaveCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        protected virtual void Save()
        {
            this.WindowsSaving?.Invoke(this, EventArgs.Empty);
        }
    }
}
