/*
 * Model classes for the touch screens: customers, vehicles, workers, activities, departments, job
 * types and machines, plus small records for the company, VAT, locks, server details and photos.
 * Classes built on TouchItemBase store most changes through Set, and they raise OnPropertyChanged
 * for computed properties as well, so text derived from a changed field is announced too. The
 * collections are ObservableCollection subclasses; Reparti adds the choice of one selected
 * department on top. Several string setters turn null into an empty string, and the Length checks
 * in the computed descriptions rely on that.
 */
using System;
using System.Collections.ObjectModel;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// IvaCod is a plain auto-property, unlike the other strings, so it neither turns null into an
    /// empty string nor goes through Set.
    /// </summary>
    public class Cliente : TouchItemBase
    {
        /// <summary>
        /// The fields start empty and their setters replace null with an empty string, so the
        /// Length checks in the descriptions never meet null.
        /// </summary>
        private string m_sCliCod = string.Empty, m_sCognome = string.Empty, m_sNome = string.Empty;
        private string m_sTelefono = string.Empty, m_sCellulare = string.Empty;
        private bool m_bIsLockedByAnotherUser;

        public Cliente()
        {
            IsNew = true;
        }

        public string CliCod { get { return m_sCliCod; } set { Set(ref m_sCliCod, value ?? string.Empty); } }
        public string Cognome { get { return m_sCognome; } set { Set(ref m_sCognome, value ?? string.Empty); } }
        public string Nome { get { return m_sNome; } set { Set(ref m_sNome, value ?? string.Empty); } }
        public string Telefono { get { return m_sTelefono; } set { Set(ref m_sTelefono, value ?? string.Empty); } }
        public string Cellulare { get { return m_sCellulare; } set { Set(ref m_sCellulare, value ?? string.Empty); } }
        public string IvaCod { get; set; } = string.Empty;

        public bool IsLockedByAnotherUser
        {
            get { return m_bIsLockedByAnotherUser; }
            // Raises the change for the negated property too, because IsNotLockedByAnotherUser is
            // computed from this one.
            set { m_bIsLockedByAnotherUser = value; OnPropertyChanged(nameof(IsLockedByAnotherUser)); OnPropertyChanged(nameof(IsNotLockedByAnotherUser)); }
        }

        public bool IsNotLockedByAnotherUser => !IsLockedByAnotherUser;

        public bool IsLockedByMe { get; set; }
    }

    /// <summary>A customer found by the surname look-up.</summary>
    public class Cliente2 : Cliente
    {
        public override string ItemDescr
        {
            // Surname "A", name "" and phone "123" give "A - 123". Trim drops the space left by an
            // empty name, and an empty phone drops the dash.
            get { return (Cognome + " " + Nome).Trim() + (Telefono.Length > 0 ? " - " + Telefono : string.Empty); }
        }
    }

    /// <summary>
    /// TipoSmalto starts at NB. Cliente bypasses Set and announces every assignment, even of the
    /// same object.
    /// </summary>
    public class Veicolo : TouchItemBase
    {
        private string m_sVeiCod = string.Empty, m_sCliCod = string.Empty, m_sTarga = string.Empty;
        private string m_sDescrizione = string.Empty, m_sColore = string.Empty;
        private SmaltoTypes m_TipoSmalto = SmaltoTypes.NB;
        private Cliente m_Cliente;

        public Veicolo()
        {
            IsNew = true;
        }

        public string VeiCod { get { return m_sVeiCod; } set { Set(ref m_sVeiCod, value ?? string.Empty); } }
        public string CliCod { get { return m_sCliCod; } set { Set(ref m_sCliCod, value ?? string.Empty); } }
        /// <summary>
        /// Targa and Descrizione also announce DescrizioneVerbose, which is computed from them.
        /// </summary>
        public string Targa { get { return m_sTarga; } set { Set(ref m_sTarga, value ?? string.Empty); OnPropertyChanged(nameof(DescrizioneVerbose)); } }
        public string Descrizione { get { return m_sDescrizione; } set { Set(ref m_sDescrizione, value ?? string.Empty); OnPropertyChanged(nameof(DescrizioneVerbose)); } }
        public string Colore { get { return m_sColore; } set { Set(ref m_sColore, value ?? string.Empty); } }
        public SmaltoTypes TipoSmalto { get { return m_TipoSmalto; } set { Set(ref m_TipoSmalto, value); } }

        /// <summary>The owner, as the look-ups load it; the job keeps its own customer.</summary>
        public Cliente Cliente { get { return m_Cliente; } set { m_Cliente = value; OnPropertyChanged(nameof(Cliente)); } }

        /// <summary>
        /// Description "Van" with plate "XY123" gives "Van (XY123)"; without a plate the result is
        /// just "Van".
        /// </summary>
        public string DescrizioneVerbose => Targa.Length > 0 ? Descrizione + " (" + Targa + ")" : Descrizione;
    }

    /// <summary>A vehicle found by the plate look-up, with its owner.</summary>
    public class Veicolo2 : Veicolo
    {
        public override string ItemDescr
        {
            // Plate "XY123", description "Van" and an owner with surname "A" and no name give
            // "XY123 - Van - A". With no owner loaded, the last part is left out.
            get { return Targa + " - " + Descrizione + (Cliente != null ? " - " + (Cliente.Cognome + " " + Cliente.Nome).Trim() : string.Empty); }
        }
    }

    /// <summary>
    /// Only the state fields (colour, open entry, entry time) go through Set; the identity fields
    /// are plain properties and raise no change.
    /// </summary>
    public class Operaio2 : TouchItemBase
    {
        private string m_sOpeStatusColorString = string.Empty;
        private bool m_bExistsEntrataSenzaUscita;
        private DateTime m_dtTimbraturaEntrata;

        public int OpeKey { get; set; }
        public int OpeCod { get; set; }
        public string OpeNome { get; set; } = string.Empty;
        public string PIN { get; set; } = string.Empty;
        public int RepCod { get; set; }

        /// <summary>
        /// An empty name gives an empty string even when OpeCod is set; name "X" with code 12 gives
        /// "X (12)".
        /// </summary>
        public string DescrLungaOperaio => OpeNome.Length > 0 ? OpeNome + " (" + OpeCod + ")" : string.Empty;

        /// <summary>scRGB colour of the worker's state, "sc#a, r, g, b".</summary>
        public string OpeStatusColorString { get { return m_sOpeStatusColorString; } set { Set(ref m_sOpeStatusColorString, value); } }
        public bool ExistsEntrataSenzaUscita { get { return m_bExistsEntrataSenzaUscita; } set { Set(ref m_bExistsEntrataSenzaUscita, value); } }
        public DateTime TimbraturaEntrata { get { return m_dtTimbraturaEntrata; } set { Set(ref m_dtTimbraturaEntrata, value); } }

        public override string ItemDescr => OpeNome;
    }

    public class Operai : ObservableCollection<Operaio2>
    {
    }

    public class AttivitaOperai : TouchItemBase
    {
        public string BadgeAttCod { get; set; } = string.Empty;
        public string AttBaseCod { get; set; } = string.Empty;
        public string AttOpeDescr { get; set; } = string.Empty;

        public string GetAttOpeDescrHtmlText(string strLabelColor, string strTextColor)
        {
            return Html.Info("Attività", AttOpeDescr, strLabelColor, strTextColor);
        }

        public override string ItemDescr => AttOpeDescr;
    }

    public class CAttivitaOperaiList : ObservableCollection<AttivitaOperai>
    {
    }

    public class Reparto : TouchItemBase
    {
        private bool m_bIsItemSelezionato;

        public int RepCod { get; set; }
        public string Descrizione { get; set; } = string.Empty;
        /// <summary>Place of the department in the sequence of a job type (1 first).</summary>
        public int RepOrderNumber4GivenTipologiaLav { get; set; }
        public string DescrizioneVerbose => "Reparto " + Descrizione;
        /// <summary>
        /// Goes through Set so a bound list sees the mark change; Reparti reads this flag to find
        /// the department the terminal handles.
        /// </summary>
        public bool IsItemSelezionato { get { return m_bIsItemSelezionato; } set { Set(ref m_bIsItemSelezionato, value); } }

        public override string ItemDescr => Descrizione;
    }

    public class Reparti : ObservableCollection<Reparto>
    {
        /// <summary>The selected department, or one with code 0 when none is.</summary>
        public Reparto RepartoGestitoDalTouchFlow
        {
            get
            {
                // When several departments are selected, the first in list order wins.
                foreach (Reparto r in this)
                {
                    if (r.IsItemSelezionato)
                    {
                        return r;
                    }
                }
                // Builds a fresh object on each call, with RepCod 0 and an empty description, so
                // two calls never return the same instance.
                return new Reparto();
            }
        }

        public bool HasMoreThanOneItem => Count > 1;

        /// <summary>
        /// Selects every department with the code and clears the rest. An unknown code selects
        /// none, so RepartoGestitoDalTouchFlow then returns code 0.
        /// </summary>
        public void ResetSelected(int iRepCod)
        {
            foreach (Reparto r in this)
            {
                r.IsItemSelezionato = r.RepCod == iRepCod;
            }
        }
    }

    public class TipologiaLav : TouchItemBase
    {
        public int TipoLavCod { get; set; }
        public string Descrizione { get; set; } = string.Empty;
        /// <summary>The departments a job of this type passes through, in order.</summary>
        public Reparti RepartiPerTipologiaLav { get; } = new Reparti();

        public override string ItemDescr => Descrizione;
    }

    public class TipologieLav : ObservableCollection<TipologiaLav>
    {
    }

    /// <summary>A machine resource (Industria 4.0). Built with false it is the entry for "no machine".</summary>
    public class RisorsaI40 : TouchItemBase
    {
        /// <summary>
        /// IsRisorsaReale has no setter, so whether the entry is a real machine is fixed at
        /// construction.
        /// </summary>
        public RisorsaI40(bool bIsRisorsaReale)
        {
            IsRisorsaReale = bIsRisorsaReale;
        }

        public bool IsRisorsaReale { get; }
        public string Identificativo { get; set; }
        public string Descrizione { get; set; } = string.Empty;
        /// <summary>Token of the registration running on the machine, null when none runs.</summary>
        public string TokenCorrente { get; set; }

        public override string ItemDescr => Descrizione;

        public string GetRisorsaI40DescrHtmlText(string strLabelColor, string strTextColor)
        {
            return Html.Info("Macchina", Descrizione, strLabelColor, strTextColor);
        }

        /// <summary>Counts the open registrations on the machine (UsSystem database).</summary>
        public static System.Data.SqlClient.SqlCommand GetExistsRegistrazione40InCorsoQuery(string strIdentificativo)
        {
            // Only open registrations count, meaning rows whose Fine is NULL. The method returns a
            // command with no connection attached; the caller runs it.
            return DAL.Database.Db.Cmd("SELECT COUNT(*) FROM Registrazioni40 WHERE Identificativo = @Id AND Fine IS NULL", "@Id", strIdentificativo);
        }

        /// <summary>Counts the machines holding the token (UsSystem database).</summary>
        public static System.Data.SqlClient.SqlCommand GetCountRisorsaConRegistrazione40Query(string strToken)
        {
            // Returns the command only; a count above zero means some machine holds the token.
            return DAL.Database.Db.Cmd("SELECT COUNT(*) FROM RisorseI40 WHERE TokenCorrente = @Token", "@Token", strToken);
        }
    }

    public class RisorseI40 : ObservableCollection<RisorsaI40>
    {
    }

    public class Azienda
    {
        public string Nome { get; set; } = string.Empty;
        public string PartitaIva { get; set; } = string.Empty;
        public string CodiceFiscale { get; set; } = string.Empty;
    }

    public class Iva
    {
        public string IvaCod { get; set; } = string.Empty;
        public decimal Aliquota { get; set; }
    }

    /// <summary>How workers, activities and jobs are split among terminals (option DIFFERENZIAZIONE: 0, 1, 2).</summary>
    public class Differenziazione
    {
        /// <summary>
        /// Internal, so only this assembly sets it. Any value other than 1 or 2 makes both flags
        /// false.
        /// </summary>
        internal int Tipo { get; set; }
        public bool IsDiffPerReparto => Tipo == 1;
        public bool IsDiffAnalitica => Tipo == 2;
    }

    /// <summary>Who holds a lock, as the Blocchi table tells.</summary>
    public class LockInfos
    {
        public string Utente { get; set; } = string.Empty;
        public string Postazione { get; set; } = string.Empty;
        public string Applicazione { get; set; } = string.Empty;
        public DateTime DataBlocco { get; set; }

        public string GetLockInfoHtmlText(string strLabelColor, string strTextColor)
        {
            // An empty user means no lock holder is known, so nothing is shown.
            if (Utente.Length == 0)
            {
                return string.Empty;
            }
            // Each field is preceded by a line break, so the block begins on a new line. The date
            // prints as day/month/year with 24-hour time.
            return "<br/>" + Html.Info("Utente", Utente, strLabelColor, strTextColor) +
                   "<br/>" + Html.Info("Postazione", Postazione, strLabelColor, strTextColor) +
                   "<br/>" + Html.Info("Programma", Applicazione, strLabelColor, strTextColor) +
                   "<br/>" + Html.Info("Dal", DataBlocco.ToString("dd/MM/yyyy HH:mm"), strLabelColor, strTextColor);
        }
    }

    public class SqlServerInformations
    {
        public long EditionId { get; set; }
        public int EngineEdition { get; set; }
        public string MajorVersion { get; set; } = string.Empty;
        public string MinorVersion { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
    }

    public class Foto
    {
        public string PercorsoFile { get; set; }
        public bool IsNew { get; set; }
        public bool IsDeleted { get; set; }
    }

    /// <summary>The photos of a job; new ones point at their source file until saved.</summary>
    public class Fotografie : ObservableCollection<Foto>
    {
    }
}
