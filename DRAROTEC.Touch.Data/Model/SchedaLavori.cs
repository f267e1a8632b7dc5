using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DRAROTEC.Touch.Data
{
    /// <summary>The work sheet of a job: its document code and number, and its rows.</summary>
    public class SchedaLavori : TouchItemBase
    {
        public string DocCod { get; set; } = string.Empty;
        public int DocAnno { get; set; }
        public int DocNumero { get; set; }
        public VociSchedaLavori VociSchedaLavori { get; set; } = new VociSchedaLavori();
    }

    public class VoceSchedaLavori : TouchItemBase
    {
        private string m_sDescrizione = string.Empty;
        private decimal m_dQuantita, m_dPrezzo;

        public int VocId { get; set; }
        public string DocCod { get; set; } = string.Empty;
        public int CatCod { get; set; }
        public string Descrizione { get { return m_sDescrizione; } set { Set(ref m_sDescrizione, value ?? string.Empty); } }
        public decimal Quantita { get { return m_dQuantita; } set { Set(ref m_dQuantita, value); } }
        public decimal Prezzo { get { return m_dPrezzo; } set { Set(ref m_dPrezzo, value); } }
        public decimal VocAliqIva { get; set; }
        public string IvaCod { get; set; } = string.Empty;
        public int OpeKey { get; set; }

        public override string ItemDescr => Descrizione;
    }

    /// <summary>
    /// The rows of a work sheet. A saved row taken out of the list is kept aside, so the save can
    /// delete it once the user confirms.
    /// </summary>
    public class VociSchedaLavori : ObservableCollection<VoceSchedaLavori>
    {
        internal List<VoceSchedaLavori> VociDeleted { get; } = new List<VoceSchedaLavori>();

        public VociSchedaLavori()
        {
        }

        /// <summary>One new row at zero price for each predefined row.</summary>
        public VociSchedaLavori(List<VocePredefinita> lstVoci)
        {
            foreach (VocePredefinita vp in lstVoci)
            {
                Add(new VoceSchedaLavori { Descrizione = vp.Descrizione, CatCod = vp.CatCod, IsNew = true });
            }
        }

        protected override void RemoveItem(int index)
        {
            if (!this[index].IsNew)
            {
                VociDeleted.Add(this[index]);
            }
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (VoceSchedaLavori v in this)
            {
                if (!v.IsNew)
                {
                    VociDeleted.Add(v);
                }
            }
            base.ClearItems();
        }

        public bool HasVociDeleted()
        {
            return VociDeleted.Count > 0;
        }

        public bool HasVociNewOrModified()
        {
            foreach (VoceSchedaLavori v in this)
            {
                if (v.IsNew || v.IsModified)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>A row of the Cinquestelle list flagged as predefined: every new job gets it.</summary>
    public class VocePredefinita
    {
        public int VocCod { get; set; }
        public string Descrizione { get; set; } = string.Empty;
        public int CatCod { get; set; }
    }
}
