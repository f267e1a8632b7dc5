/*
 * Models a job that a terminal lists either as work to start or as work in progress, with change
 * notifications for the windows bound to it, plus a collection that keeps jobs sorted as they are
 * inserted. A department move goes through Sposta. It finds the target in RepartiInSequenza, sets
 * the current and next department, and asks HandleData to save. If the save fails it puts the old
 * values back. TerminaLavorazioni and Sposta may also remove the job from the Commesse behind a
 * ListBox. RepartiInSequenza must be filled, for example by SetDefaultPropertyValuesDaLav, before
 * department descriptions or moves can find anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Controls;
using DRAROTEC.Touch.Data.DAL.Timbrature;
using WandModel;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// A job (pratica) with its vehicle, customer and work sheet; as a job in progress it also
    /// carries the worker's running punch (OreBadge row), activity and machine resource.
    /// </summary>
    public class Commessa : TouchItemBase
    {
        private Veicolo m_Veicolo = new Veicolo();
        private Cliente m_Cliente = new Cliente();
        private string m_sDescrizione = string.Empty, m_sCuboMagnetico = string.Empty, m_sAttOpeDescr = string.Empty;
        private DateTime? m_dtDataPrevistaConsegna;
        private DateTime m_dtTimbraturaInizioLav;
        private int? m_iRepCodCurrent, m_iRepCodNext;
        private CausaleTimbratura m_OreBadgeCausale;
        private StatiRicevimentoOrdineRicambi m_StatoOrdineRicambi;

        /// <summary>Holder of the locks BLL took or met on this job.</summary>
        public LockInfos m_LockInfos = new LockInfos();

        public Commessa(CommessaTypes tipo, bool bIsOreAzienda)
        {
            Tipo = tipo;
            IsOreAzienda = bIsOreAzienda;
            // Only a NewLav job starts out new; DaLav and InLav jobs start as not new.
            IsNew = tipo == CommessaTypes.NewLav;
        }

        public CommessaTypes Tipo { get; }
        /// <summary>Company hours: internal work that is not a customer's job; listed first.</summary>
        public bool IsOreAzienda { get; internal set; }

        /// <summary>
        /// Assigns directly instead of through Set, so replacing the vehicle always notifies and
        /// never marks the job modified. CuboMTargaVerbose is notified too because it reads
        /// Veicolo.Targa.
        /// </summary>
        public Veicolo Veicolo { get { return m_Veicolo; } set { m_Veicolo = value; OnPropertyChanged(nameof(Veicolo)); OnPropertyChanged(nameof(CuboMTargaVerbose)); } }
        public Cliente Cliente { get { return m_Cliente; } set { m_Cliente = value; OnPropertyChanged(nameof(Cliente)); } }
        public SchedaLavori SchedaLavori { get; } = new SchedaLavori();
        public Fotografie Fotografie { get; } = new Fotografie();

        public string PraCod { get; set; } = string.Empty;
        public string Descrizione { get { return m_sDescrizione; } set { Set(ref m_sDescrizione, value ?? string.Empty); } }
        /// <summary>
        /// CuboMTargaVerbose is notified on every assignment, even when Set finds the value
        /// unchanged and returns early.
        /// </summary>
        public string CuboMagnetico { get { return m_sCuboMagnetico; } set { Set(ref m_sCuboMagnetico, value ?? string.Empty); OnPropertyChanged(nameof(CuboMTargaVerbose)); } }
        public DateTime DataEntrata { get; set; }
        public DateTime? DataPrevistaConsegna { get { return m_dtDataPrevistaConsegna; } set { Set(ref m_dtDataPrevistaConsegna, value); } }

        public int? TipoLavCod { get; set; }
        /// <summary>The departments of the job type, in order.</summary>
        public Reparti RepartiInSequenza { get; set; } = new Reparti();
        /// <summary>
        /// DescrizioneReparto is derived from this code, so it is notified together with it;
        /// RepCodNext does the same for DescrizioneNextReparto.
        /// </summary>
        public int? RepCodCurrent { get { return m_iRepCodCurrent; } set { Set(ref m_iRepCodCurrent, value); OnPropertyChanged(nameof(DescrizioneReparto)); } }
        public int? RepOrderNumber { get; set; }
        public int? RepCodNext { get { return m_iRepCodNext; } set { Set(ref m_iRepCodNext, value); OnPropertyChanged(nameof(DescrizioneNextReparto)); } }
        public bool IsInRepartoGestitoDalTouchFlow { get; set; }

        public string DescrizioneReparto => DescrizioneDi(RepCodCurrent);
        public string DescrizioneNextReparto => DescrizioneDi(RepCodNext);

        /// <summary>
        /// Linear search of the sequence that returns the first department with that code. It
        /// returns an empty string when no entry matches, which includes an empty sequence.
        /// </summary>
        private string DescrizioneDi(int? iRepCod)
        {
            foreach (Reparto r in RepartiInSequenza)
            {
                if (r.RepCod == iRepCod)
                {
                    return r.Descrizione;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// With CuboMagnetico "12" and Targa "AB" this reads "Cubo: 12 - Targa: AB".
        /// </summary>
        public string CuboMTargaVerbose => "Cubo: " + CuboMagnetico + " - Targa: " + Veicolo.Targa;

        public string GetCuboMTargaHtmlText(string strLabelColor, string strTextColor)
        {
            // Html.Info HTML-encodes both values and colors each label and its value separately.
            return Html.Info("Cubo", CuboMagnetico, strLabelColor, strTextColor) + " " + Html.Info("Targa", Veicolo.Targa, strLabelColor, strTextColor);
        }

        public StatiRicevimentoOrdineRicambi StatoOrdineRicambi { get { return m_StatoOrdineRicambi; } set { Set(ref m_StatoOrdineRicambi, value); } }

        #region In progress

        /// <summary>Id of the punch row this job in progress refers to; 0 when not known.</summary>
        public int OreBadgeId { get; set; }
        public bool IsVeicoloInLavorazione { get; set; }
        /// <summary>
        /// Assigns directly, so it notifies on every set and does not mark the job modified.
        /// </summary>
        public DateTime TimbraturaInizioLav { get { return m_dtTimbraturaInizioLav; } set { m_dtTimbraturaInizioLav = value; OnPropertyChanged(nameof(TimbraturaInizioLav)); } }

        public CausaleTimbratura OreBadgeCausale
        {
            get { return m_OreBadgeCausale; }
            // IsInPausaLavoro reads this value, so it is notified as well.
            set { Set(ref m_OreBadgeCausale, value); OnPropertyChanged(nameof(IsInPausaLavoro)); }
        }

        public bool IsInPausaLavoro => OreBadgeCausale == CausaleTimbratura.CAUSALE_PAUSA_LAVORO;

        public string OreBadgeAttCod { get; set; } = string.Empty;
        public string OreBadgeAttBaseCod { get; set; } = string.Empty;
        public string AttOpeDescr { get { return m_sAttOpeDescr; } set { Set(ref m_sAttOpeDescr, value ?? string.Empty); } }
        public string Ris40Id { get; set; }
        public string Ris40Descr { get; set; } = string.Empty;
        public string Log40Token { get; set; }

        /// <summary>Typed duration of the work (duration page).</summary>
        public int OreDurataLavoro { get; set; }
        public int MinDurataLavoro { get; set; }

        /// <summary>Back to a job to do: the in-progress data are dropped and the departments re-read from the job type.</summary>
        public void SetDefaultPropertyValuesDaLav(TipologieLav tipologie)
        {
            OreBadgeId = 0;
            IsVeicoloInLavorazione = false;
            // Zero is the enum's default value, so IsInPausaLavoro becomes false unless
            // CAUSALE_PAUSA_LAVORO is zero.
            OreBadgeCausale = 0;
            OreBadgeAttCod = OreBadgeAttBaseCod = string.Empty;
            AttOpeDescr = string.Empty;
            Ris40Id = Log40Token = null;
            Ris40Descr = string.Empty;
            // DateTime.MinValue stands for no start punch.
            TimbraturaInizioLav = DateTime.MinValue;
            // Starts from an empty sequence, so when no job type matches, department descriptions
            // are empty and every move fails.
            RepartiInSequenza = new Reparti();
            if (tipologie != null)
            {
                foreach (TipologiaLav tl in tipologie)
                {
                    // The loop does not stop at a match, so when several job types share the code,
                    // the last one wins.
                    if (tl.TipoLavCod == TipoLavCod)
                    {
                        RepartiInSequenza = tl.RepartiPerTipologiaLav;
                    }
                }
            }
        }

        #endregion

        #region Locks

        public LockInfos LockInfos => m_LockInfos;
        public bool IsLockedPratica { get; internal set; }
        public bool IsLockedVeicolo { get; internal set; }
        public bool IsLockedPraticaByAnotherUser { get; internal set; }
        public bool IsLockedVeicoloByAnotherUser { get; internal set; }
        public bool IsLockFailed { get; internal set; }
        public bool IsLockedByAnotherUser => IsLockedPraticaByAnotherUser || IsLockedVeicoloByAnotherUser;
        /// <summary>
        /// True only when locking did not fail and neither the job nor the vehicle is held by
        /// another user.
        /// </summary>
        public bool IsLockOk => !IsLockFailed && !IsLockedByAnotherUser;

        public void ResetInfoLocks()
        {
            // Only the holder, the two "by another user" flags and the failure flag are reset;
            // IsLockedPratica and IsLockedVeicolo keep their values.
            m_LockInfos = new LockInfos();
            IsLockedPraticaByAnotherUser = IsLockedVeicoloByAnotherUser = IsLockFailed = false;
        }

        #endregion

        #region Department moves and end of work

        /// <summary>
        /// Marks the job's work as ended (bSalva writes it to the database) and takes it out of
        /// the list the ListBox shows.
        /// </summary>
        public bool TerminaLavorazioni(ListBox lb, HandleData hd, bool bSalva, StringBuilder sbResMsg)
        {
            // With bSalva false nothing is written and the job only leaves the list. If the update
            // fails, the job stays in the list and the reason is in sbResMsg.
            if (bSalva && !hd.UpdateStatoPratica(this, StatiPratica.LavorazioniTerminate, sbResMsg))
            {
                return false;
            }
            ListaDi(lb)?.Remove(this);
            return true;
        }

        /// <summary>Moves the job to the department with the given place in its job type's sequence.</summary>
        public bool SpostaInReparto(ListBox lb, byte repOrderNumber, StringBuilder sbResMsg)
        {
            // Saves through HandleData.Corrente instead of a HandleData passed in by the caller.
            return Sposta(lb, HandleData.Corrente, repOrderNumber, sbResMsg);
        }

        public bool SpostaInNextReparto(ListBox lb, HandleData hd, StringBuilder sbResMsg)
        {
            // The next department is located by code and the move is then made by its place in the
            // sequence. If RepCodNext matches no entry, the move fails with a message.
            foreach (Reparto r in RepartiInSequenza)
            {
                if (r.RepCod == RepCodNext)
                {
                    return Sposta(lb, hd, r.RepOrderNumber4GivenTipologiaLav, sbResMsg);
                }
            }
            sbResMsg.Append("La lavorazione non ha un reparto successivo.");
            return false;
        }

        /// <summary>
        /// Sets current and next department and saves them. Under per-department differentiation a
        /// job that leaves the department this terminal manages leaves the list too.
        /// </summary>
        private bool Sposta(ListBox lb, HandleData hd, int iOrder, StringBuilder sbResMsg)
        {
            // The loop does not break, so when two entries share an order number the last one is
            // used.
            int idx = -1;
            for (int i = 0; i < RepartiInSequenza.Count; i++)
            {
                if (RepartiInSequenza[i].RepOrderNumber4GivenTipologiaLav == iOrder)
                {
                    idx = i;
                }
            }
            if (idx < 0)
            {
                sbResMsg.Append("Il reparto scelto non è previsto dalla tipologia di lavorazione.");
                return false;
            }
            // The old values are kept so they can be restored if the save fails; the setters have
            // already notified the bindings by then.
            int? iCur = RepCodCurrent, iOrd = RepOrderNumber, iNext = RepCodNext;
            RepCodCurrent = RepartiInSequenza[idx].RepCod;
            RepOrderNumber = iOrder;
            // With a sequence A (1), B (2), C (3), an order of 2 gives idx 1, current B and next
            // C. An order of 3 gives current C and no next department.
            RepCodNext = idx + 1 < RepartiInSequenza.Count ? RepartiInSequenza[idx + 1].RepCod : (int?)null;
            if (!hd.UpdateRepartoCommessa(this, sbResMsg))
            {
                RepCodCurrent = iCur;
                RepOrderNumber = iOrd;
                RepCodNext = iNext;
                return false;
            }
            // Recomputed only after a successful save, so a failed move leaves the flag as it was.
            IsInRepartoGestitoDalTouchFlow = RepCodCurrent == hd.Reparti.RepartoGestitoDalTouchFlow.RepCod;
            if (hd.DifferenziazioneCorrente.IsDiffPerReparto && !IsInRepartoGestitoDalTouchFlow)
            {
                ListaDi(lb)?.Remove(this);
            }
            return true;
        }

        private static Commesse ListaDi(ListBox lb)
        {
            // ItemsSource is tried before DataContext. The result is null when neither is a
            // Commesse, and then no removal happens.
            return lb == null ? null : (lb.ItemsSource as Commesse ?? lb.DataContext as Commesse);
        }

        #endregion
    }

    /// <summary>
    /// Jobs kept in the terminal's default order: company hours first, then by entry date (most
    /// recent first when so set), then by number.
    /// </summary>
    public class Commesse : ObservableCollection<Commessa>
    {
        public Commesse(bool bOrdRecenti)
        {
            OrdRecenti = bOrdRecenti;
        }

        internal bool OrdRecenti { get; }

        /// <summary>
        /// Scans forward past every item that sorts before or equal to the new one, so items that
        /// compare equal keep their arrival order. Add goes through here, so the list stays sorted
        /// as it is built, but a job whose date changes after insertion is not moved.
        /// </summary>
        protected override void InsertItem(int index, Commessa item)
        {
            int i = 0;
            while (i < Count && Confronta(this[i], item) <= 0)
            {
                i++;
            }
            base.InsertItem(i, item);
        }

        private int Confronta(Commessa a, Commessa b)
        {
            if (a.IsOreAzienda != b.IsOreAzienda)
            {
                return a.IsOreAzienda ? -1 : 1;
            }
            int res = a.DataEntrata.CompareTo(b.DataEntrata);
            if (res == 0)
            {
                // The year and number are combined into one key: DocAnno 5 and DocNumero 45 give
                // 5000045.
                res = (a.SchedaLavori.DocAnno * 1000000 + a.SchedaLavori.DocNumero).CompareTo(b.SchedaLavori.DocAnno * 1000000 + b.SchedaLavori.DocNumero);
            }
            // The reversal applies only to date and number. Company hours are decided earlier, so
            // they stay first in both orders.
            return OrdRecenti ? -res : res;
        }
    }
}
