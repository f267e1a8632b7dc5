using System.Collections.Generic;
using System.Collections.ObjectModel;
using DRAROTEC.Touch.Data.DAL.Setup;

namespace DRAROTEC.Touch.Data
{
    /// <summary>A row of the touch database's CorrispondenzeId: IdKey (a terminal) linked to CorrId1 and CorrId2.</summary>
    public class CCorrispondenzaId
    {
        public CCorrispondenzaId(CorrAssociazioneTypes tipo, string strIdKey, string strCorrId1, string strCorrId2)
        {
            Tipo = tipo;
            IdKey = strIdKey ?? string.Empty;
            CorrId1 = strCorrId1 ?? string.Empty;
            CorrId2 = strCorrId2 ?? string.Empty;
        }

        public CorrAssociazioneTypes Tipo { get; }
        public string IdKey { get; }
        public string CorrId1 { get; }
        public string CorrId2 { get; }
    }

    public class CCorrIdList : List<CCorrispondenzaId>
    {
    }

    public class Terminali : ObservableCollection<Terminale>
    {
    }

    /// <summary>What the worker picked: worker, job to start, job in progress, activity, machine.</summary>
    public class SelectedData
    {
        public SelectedData()
        {
            Init();
        }

        public Operaio2 Operaio { get; set; }
        public Commessa CommessaDaLav { get; set; }
        public Commessa CommessaInLav { get; set; }
        public AttivitaOperai AttOpe { get; set; }
        public RisorsaI40 RisorsaI40 { get; set; }

        /// <summary>Empty items, never null, so the windows can read them before a choice.</summary>
        public void Init()
        {
            Operaio = new Operaio2();
            CommessaDaLav = new Commessa(CommessaTypes.DaLav, false);
            CommessaInLav = new Commessa(CommessaTypes.InLav, false);
            AttOpe = new AttivitaOperai();
            RisorsaI40 = new RisorsaI40(false);
        }
    }
}

namespace DRAROTEC.Touch.Data.DAL.Setup
{
    /// <summary>Switches with an optional text, read from a touch database table.</summary>
    public class Comportamenti
    {
        private readonly Dictionary<BehaviorIDs, KeyValuePair<bool, string>> m_dicStati = new Dictionary<BehaviorIDs, KeyValuePair<bool, string>>();

        internal void Imposta(BehaviorIDs id, bool bAbilitato, string strValore)
        {
            m_dicStati[id] = new KeyValuePair<bool, string>(bAbilitato, strValore ?? string.Empty);
        }

        /// <summary>A switch missing from the table is off.</summary>
        public bool IsEnabled(BehaviorIDs id)
        {
            return m_dicStati.TryGetValue(id, out KeyValuePair<bool, string> kv) && kv.Key;
        }

        protected string GetValore(BehaviorIDs id)
        {
            return m_dicStati.TryGetValue(id, out KeyValuePair<bool, string> kv) ? kv.Value : string.Empty;
        }
    }

    /// <summary>Table UIControlsState: the rows of terminal 0 hold for all, a terminal's own rows override them.</summary>
    public class UIControlsState : Comportamenti
    {
        public string GetUIControlValue(BehaviorIDs id)
        {
            return GetValore(id);
        }
    }

    /// <summary>Table AvvisiAutomatismi: the automatic steps and the question each one asks.</summary>
    public class AvvisiAutomatismi : Comportamenti
    {
        public string GetTesto(BehaviorIDs id)
        {
            return GetValore(id);
        }
    }
}
