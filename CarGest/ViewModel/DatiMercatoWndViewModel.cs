namespace CarGest.ViewModel
{
    using System.Data.Objects;

    using CarGest.Model;

    /// <summary>
    ///     Macchina a stati della finestra dei dati di mercato
    /// </summary>
    public class DatiMercatoWndViewModel : WndViewModel
    {
        /// <summary>
        ///     Righe della griglia: le modifiche restano in App.DataEntities fino al salvataggio
        /// </summary>
        public ObjectSet<dati_mercato> DatiMercato
        {
            get { return App.DataEntities.dati_mercato; }
        }
    }
}
