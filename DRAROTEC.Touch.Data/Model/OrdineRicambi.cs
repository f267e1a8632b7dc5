/*
 * A row of a job's spare-parts order and the collection of such rows. Description and quantity
 * changes go through Set, so they notify bindings and mark the row modified. A null description is
 * stored as an empty string.
 */
using System.Collections.ObjectModel;

namespace DRAROTEC.Touch.Data
{
    /// <summary>A row of a job's spare-parts order (table OrdiniRicambi): ordered and received quantity.</summary>
    public class RicambioOrdinato : TouchItemBase
    {
        private string m_sDescrizione = string.Empty;
        private decimal m_dQuantita, m_dQuantitaRicevuta;

        public int Id { get; set; }
        public string Descrizione { get { return m_sDescrizione; } set { Set(ref m_sDescrizione, value ?? string.Empty); } }
        public decimal Quantita { get { return m_dQuantita; } set { Set(ref m_dQuantita, value); } }
        public decimal QuantitaRicevuta { get { return m_dQuantitaRicevuta; } set { Set(ref m_dQuantitaRicevuta, value); } }

        /// <summary>
        /// Lists and combo boxes show the row by its description.
        /// </summary>
        public override string ItemDescr => Descrizione;
    }

    public class OrdineRicambi : ObservableCollection<RicambioOrdinato>
    {
    }
}
