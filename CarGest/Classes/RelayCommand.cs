using System;
using System.Windows.Input;

namespace CarGest.Classes
{
    /// <summary>
    /// Comando dei pulsanti che esegue l'azione della macchina a stati; sempre abilitato.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute();
        }
    }
}
