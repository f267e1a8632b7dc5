namespace DRAROTEC.Touch.Data
{
    /// <summary>State of the touch or management database as the start-up checks leave it.</summary>
    public enum StatiDb { NonVerificato, Esistente, Creato, DaConvertire, Aggiornato, ConversioneFallita }

    /// <summary>
    /// How the management database is reached: TouchFlowUser with the SQL Server connection string
    /// of the terminal, GoblinMemsql with a database file (Esterna mode) attached to the local
    /// instance under the Windows login.
    /// </summary>
    public enum DbLogIn { TouchFlowUser, GoblinMemsql }

    /// <summary>Program owning a category of work-sheet rows; None loads every category.</summary>
    public enum ParentApp { None = 0 }

    /// <summary>What a load picks: workers and activities (upper case), jobs (mixed case).</summary>
    public enum LoadTypes
    {
        NONE, ALL, BY_REP, BY_TERM, BY_DATA_EXPORT,
        DifferenziazioneNeutra, TutteLeCommesse, CommesseRepartoConLavs, CommesseOperaio, Musa
    }

    /// <summary>
    /// Kinds of rows of the CorrispondenzeId table: IdKey is the terminal, CorrId1 the worker,
    /// CorrId2 the job (TER_DOC, TERMINALI_OPERAI_LAVORAZIONI: two names of one link, the one the
    /// job loads read, new jobs write and moves to another terminal rewrite) or the activity
    /// (TERMINALI_OPERAI_MANSIONI).
    /// </summary>
    public enum CorrAssociazioneTypes { TER_OPE = 1, TER_DOC = 2, TERMINALI_OPERAI_LAVORAZIONI = TER_DOC, TERMINALI_OPERAI_MANSIONI = 4 }

    public enum SmaltoTypes { NB = 0, Pastello = 1, Metallizzato = 2, Perlato = 3, Tutti = 99 }

    public enum CommessaTypes { NewLav, DaLav, InLav }

    /// <summary>Values of Pratiche.StatoPratica.</summary>
    public enum StatiPratica { Aperta = 0, LavorazioniInCorso = 1, LavorazioniTerminate = 2 }
}

namespace DRAROTEC.Touch.Data.Utility
{
    /// <summary>Statements DataUtility.GetCorrIdSqlCmd builds: TER_DOC deletes a terminal's links to a job.</summary>
    public enum CorrIdSqlCmdTypes { TER_DOC }
}

namespace DRAROTEC.Touch.Data.DAL.Timbrature
{
    /// <summary>Values of OreBadge.Causale.</summary>
    public enum CausaleTimbratura
    {
        CAUSALE_ENTRATA = 1,
        CAUSALE_USCITA = 2,
        CAUSALE_INIZIO_LAVORAZIONE = 3,
        CAUSALE_FINE_LAVORAZIONE = 4,
        CAUSALE_PAUSA_LAVORO = 5,
        CAUSALE_OPEFITTIZIA_BLOCCOAZIONI = 6
    }
}

namespace DRAROTEC.Touch.Data.DAL.Setup
{
    /// <summary>Switches of the touch database tables UIControlsState and AvvisiAutomatismi.</summary>
    public enum BehaviorIDs
    {
        FOTOGRAFIE = 1,
        STATO_ATT_OPE = 2,
        INDUSTRIA_40 = 3,
        MAXIMIZED = 4,
        SET_WINDOW_STYLE = 5,
        EDIT_SCHEDA_LAVORI = 6,
        ONE_I40_PER_OPERATORE = 7,
        ORDINE_COMMESSE_RECENTI = 8,
        AUTOMATISMO_NO_ENT_FOR_INILAV = 101,
        AUTOMATISMO_NO_INILAV_FOR_INILAV = 102,
        AUTOMATISMO_MOSTRA_MSGBOX_INILAV_SE_LAV_IN_CORSO = 103
    }
}

namespace DRAROTEC.Data
{
    /// <summary>Outcome of a data operation that may meet a lock.</summary>
    public enum NotificheIO { OK = 0, Bloccato = 1, Errore = 2 }
}

namespace WandModel
{
    /// <summary>State of a job's spare-parts order, from its OrdiniRicambi rows.</summary>
    public enum StatiRicevimentoOrdineRicambi { Nessuno = 0, NonRicevuto = 1, RicevutoParzialmente = 2, Ricevuto = 3 }
}
