namespace CarGest.ViewModel
{
    using System.Data.Objects;

    using CarGest.Model;

    /// <summary>
    ///     Macchina a stati della finestra dei lavori
    /// </summary>
    public class LavoriWndViewModel : WndViewModel
    {
        /// <summary>
        ///     Righe della griglia: le modifiche restano in App.DataEntities fino al salvataggio
        /// </summary>
        public ObjectSet<lavori> Lavori
        {
            get { return App.DataEntities.lavori; }
        }
    }
}
