namespace CarGest.ViewModel
{
    using System.Data.Objects;

    using CarGest.Model;

    /// <summary>
    ///     Macchina a stati della finestra degli addetti
    /// </summary>
    public class AddettiWndViewModel : WndViewModel
    {
        /// <summary>
        ///     Righe della griglia: le modifiche restano in App.DataEntities fino al salvataggio
        /// </summary>
        public ObjectSet<addetti> Addetti
        {
            get { return App.DataEntities.addetti; }
        }
    }
}
