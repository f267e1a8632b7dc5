using System.Data.SqlClient;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// A terminal: the settings of the touch database's Terminali row, plus the ones only the INI
    /// holds (photo gallery flags, Tushy mode). Built with true it is one of the other terminals.
    /// </summary>
    public class Terminale : TouchItemBase
    {
        private const string MODALITA_5STELLE = "TF5STELLE";
        private const string MODALITA_TIMEMACHINE = "TF5TIMEMACHINE";
        private const string MODALITA_ESTERNA = "ESTERNA";

        private byte m_IdTerminale;
        private string m_sDescrizioneTerminale = string.Empty;
        private string m_sModalitaOperativa = MODALITA_5STELLE;
        private string m_sSkinName = "Default";
        private double m_dScalingFactor = 1.0;
        private bool m_bSpostaLavSuAltroTermAbilitato;
        private bool m_bOrdRecenti;

        public Terminale(bool bIsAltroTerminale)
        {
            IsAltroTerminale = bIsAltroTerminale;
        }

        public bool IsAltroTerminale { get; }

        public byte IdTerminale
        {
            get { return m_IdTerminale; }
            set { Set(ref m_IdTerminale, value); OnPropertyChanged(nameof(DescrizioneTerminaleVerbose)); }
        }

        /// <summary>The terminal's code in the associations; the same number as IdTerminale.</summary>
        public int TermCod => IdTerminale;

        public string DescrizioneTerminale
        {
            get { return m_sDescrizioneTerminale; }
            set { Set(ref m_sDescrizioneTerminale, value ?? string.Empty); OnPropertyChanged(nameof(DescrizioneTerminaleVerbose)); }
        }

        public string DescrizioneTerminaleVerbose => "Terminale " + IdTerminale + (DescrizioneTerminale.Length > 0 ? " - " + DescrizioneTerminale : string.Empty);

        public string ModalitaOperativa
        {
            get { return m_sModalitaOperativa; }
            set { Set(ref m_sModalitaOperativa, value ?? string.Empty); }
        }

        public bool IsModalitaOperativa5Stelle => ModalitaOperativa == MODALITA_5STELLE;
        public bool IsModalitaOperativaTimeMachine => ModalitaOperativa == MODALITA_TIMEMACHINE;
        public bool IsModalitaOperativaEsterna => ModalitaOperativa == MODALITA_ESTERNA;

        public string SkinName { get { return m_sSkinName; } set { Set(ref m_sSkinName, value ?? string.Empty); } }

        /// <summary>Connection string of the management database as this terminal reaches it.</summary>
        public SqlConnectionStringBuilder OltreDbConnStr { get; } = new SqlConnectionStringBuilder();

        public string SentinelProtectionServerHostName { get; set; } = string.Empty;
        /// <summary>One of AppDrarotecProtection's PROTECTION_* values.</summary>
        public int ProtectionType { get; set; }
        public bool ConBottoniEntUsc { get; set; }
        public bool TimerOperazioniAbilitato { get; set; }
        public short DurataMaxInattivitaOperatoreInSecondi { get; set; }
        public string FotoGalleryStyleName { get; set; } = string.Empty;
        public bool FotoGalleryShowReflections { get; set; }
        public bool TemaFotoGallerySoloConFoto { get; set; }
        public int CodiceRepartoGestito { get; set; }
        public bool TushyMode { get; set; }
        public bool AssociazioniTermOpeLavAbilitate { get; set; }
        public bool AssociazioniTermOpeManAbilitate { get; set; }
        /// <summary>Workers type the duration of their work instead of punching start and end.</summary>
        public bool IsDurataLavoroAbilitata { get; set; }
        public bool VisualizzaPrezziAbilitato { get; set; }

        public bool SpostaLavSuAltroTermAbilitato
        {
            get { return m_bSpostaLavSuAltroTermAbilitato; }
            set { Set(ref m_bSpostaLavSuAltroTermAbilitato, value); }
        }

        /// <summary>Zoom of the whole window; bound to the layout transform.</summary>
        public double ScalingFactor
        {
            get { return m_dScalingFactor; }
            set { Set(ref m_dScalingFactor, value); }
        }

        public double DurataMaxInattivitaOperatoreInMilliSec()
        {
            return DurataMaxInattivitaOperatoreInSecondi * 1000.0;
        }

        /// <summary>True: the most recent jobs first; false: the oldest first.</summary>
        public bool GetDefaultOrderCommesse()
        {
            return m_bOrdRecenti;
        }

        public void SetDefaultOrderCommesse(bool bOrdRecenti)
        {
            m_bOrdRecenti = bOrdRecenti;
        }

        public override string ItemDescr => DescrizioneTerminaleVerbose;
    }
}
