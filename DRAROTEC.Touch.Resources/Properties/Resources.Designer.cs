namespace DRAROTEC.Touch.Resources.Properties {
    /// <summary>
    ///   Strings of the touch programs (messages and the names of the INI file's sections and entries).
    ///   Kept in step with Resources.resx by hand: one property per string.
    /// </summary>
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DRAROTEC.Touch.Resources.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string APPSTR_AVOID_LOOP_ARG => ResourceManager.GetString("APPSTR_AVOID_LOOP_ARG", resourceCulture);
        public static string APPSTR_CONNSTR_ENTRYNAME => ResourceManager.GetString("APPSTR_CONNSTR_ENTRYNAME", resourceCulture);
        public static string APPSTR_DEFAULT_TEXT_COLOR => ResourceManager.GetString("APPSTR_DEFAULT_TEXT_COLOR", resourceCulture);
        public static string APPSTR_DESCRTERM_ENTRYNAME => ResourceManager.GetString("APPSTR_DESCRTERM_ENTRYNAME", resourceCulture);
        public static string APPSTR_DESCR_RISORSA_I40_FAKE => ResourceManager.GetString("APPSTR_DESCR_RISORSA_I40_FAKE", resourceCulture);
        public static string APPSTR_ENTRYVALUE_4FALSE => ResourceManager.GetString("APPSTR_ENTRYVALUE_4FALSE", resourceCulture);
        public static string APPSTR_ENTRYVALUE_4TRUE => ResourceManager.GetString("APPSTR_ENTRYVALUE_4TRUE", resourceCulture);
        public static string APPSTR_ENTUSC_ENTRYNAME => ResourceManager.GetString("APPSTR_ENTUSC_ENTRYNAME", resourceCulture);
        public static string APPSTR_FILEEXPORT_ENTRYNAME => ResourceManager.GetString("APPSTR_FILEEXPORT_ENTRYNAME", resourceCulture);
        public static string APPSTR_FILEIMPORT_ENTRYNAME => ResourceManager.GetString("APPSTR_FILEIMPORT_ENTRYNAME", resourceCulture);
        public static string APPSTR_FILEMDB_ENTRYNAME => ResourceManager.GetString("APPSTR_FILEMDB_ENTRYNAME", resourceCulture);
        public static string APPSTR_FOTOGALLERYREFL_ENTRYNAME => ResourceManager.GetString("APPSTR_FOTOGALLERYREFL_ENTRYNAME", resourceCulture);
        public static string APPSTR_FOTOGALLERYSTYLE_ENTRYNAME => ResourceManager.GetString("APPSTR_FOTOGALLERYSTYLE_ENTRYNAME", resourceCulture);
        public static string APPSTR_HINT_TEXT_CBOX_ALTRI_TERM => ResourceManager.GetString("APPSTR_HINT_TEXT_CBOX_ALTRI_TERM", resourceCulture);
        public static string APPSTR_IDTERM_ENTRYNAME => ResourceManager.GetString("APPSTR_IDTERM_ENTRYNAME", resourceCulture);
        public static string APPSTR_IMPOSTAZIONI_SECTNAME => ResourceManager.GetString("APPSTR_IMPOSTAZIONI_SECTNAME", resourceCulture);
        public static string APPSTR_LAV_IN_CORSO => ResourceManager.GetString("APPSTR_LAV_IN_CORSO", resourceCulture);
        public static string APPSTR_LAV_TERMINATE => ResourceManager.GetString("APPSTR_LAV_TERMINATE", resourceCulture);
        public static string APPSTR_MAXROWRESULTSET_ENTRYNAME => ResourceManager.GetString("APPSTR_MAXROWRESULTSET_ENTRYNAME", resourceCulture);
        public static string APPSTR_MAXTIMEROP_ENTRYNAME => ResourceManager.GetString("APPSTR_MAXTIMEROP_ENTRYNAME", resourceCulture);
        public static string APPSTR_MODALITA_ENTRYNAME => ResourceManager.GetString("APPSTR_MODALITA_ENTRYNAME", resourceCulture);
        public static string APPSTR_MODALOP_ESTERNA => ResourceManager.GetString("APPSTR_MODALOP_ESTERNA", resourceCulture);
        public static string APPSTR_NO_ENTRYNAME_INI_MSG_FORMAT => ResourceManager.GetString("APPSTR_NO_ENTRYNAME_INI_MSG_FORMAT", resourceCulture);
        public static string APPSTR_PLACEHOLDER_PARAM1 => ResourceManager.GetString("APPSTR_PLACEHOLDER_PARAM1", resourceCulture);
        public static string APPSTR_PLACEHOLDER_PARAM2 => ResourceManager.GetString("APPSTR_PLACEHOLDER_PARAM2", resourceCulture);
        public static string APPSTR_REPARTOGEST_ENTRYNAME => ResourceManager.GetString("APPSTR_REPARTOGEST_ENTRYNAME", resourceCulture);
        public static string APPSTR_RISERVATO_SECTNAME => ResourceManager.GetString("APPSTR_RISERVATO_SECTNAME", resourceCulture);
        public static string APPSTR_SCALINGFACTOR_ENTRYNAME => ResourceManager.GetString("APPSTR_SCALINGFACTOR_ENTRYNAME", resourceCulture);
        public static string APPSTR_SELECTED_OLTREDBNAME_ESTERNO => ResourceManager.GetString("APPSTR_SELECTED_OLTREDBNAME_ESTERNO", resourceCulture);
        public static string APPSTR_SEL_CUBOM_HINT => ResourceManager.GetString("APPSTR_SEL_CUBOM_HINT", resourceCulture);
        public static string APPSTR_SKIN_DEFENTRYVALUE => ResourceManager.GetString("APPSTR_SKIN_DEFENTRYVALUE", resourceCulture);
        public static string APPSTR_SKIN_ENTRYNAME => ResourceManager.GetString("APPSTR_SKIN_ENTRYNAME", resourceCulture);
        public static string APPSTR_SPSERVER_ENTRYNAME => ResourceManager.GetString("APPSTR_SPSERVER_ENTRYNAME", resourceCulture);
        public static string APPSTR_TEMASOLOCONFOTO_ENTRYNAME => ResourceManager.GetString("APPSTR_TEMASOLOCONFOTO_ENTRYNAME", resourceCulture);
        public static string APPSTR_TIMEROP_ENTRYNAME => ResourceManager.GetString("APPSTR_TIMEROP_ENTRYNAME", resourceCulture);
        public static string APPSTR_TOUCHCONNSTR_ENTRYNAME => ResourceManager.GetString("APPSTR_TOUCHCONNSTR_ENTRYNAME", resourceCulture);
        public static string APPSTR_TUSHY_ENTRYNAME => ResourceManager.GetString("APPSTR_TUSHY_ENTRYNAME", resourceCulture);
        public static string APPSTR_USSYSTEMCONNSTR_ENTRYNAME => ResourceManager.GetString("APPSTR_USSYSTEMCONNSTR_ENTRYNAME", resourceCulture);
        public static string APPSTR_VKONWIN8_ENTRYNAME => ResourceManager.GetString("APPSTR_VKONWIN8_ENTRYNAME", resourceCulture);
        public static string USRMSGTXT_ALERT_CHNG_STATOPRA_DA_ALTRO_UTENTE => ResourceManager.GetString("USRMSGTXT_ALERT_CHNG_STATOPRA_DA_ALTRO_UTENTE", resourceCulture);
        public static string USRMSGTXT_ALERT_SPOSTA_IN => ResourceManager.GetString("USRMSGTXT_ALERT_SPOSTA_IN", resourceCulture);
        public static string USRMSGTXT_APP_CANT_RUN => ResourceManager.GetString("USRMSGTXT_APP_CANT_RUN", resourceCulture);
        public static string USRMSGTXT_CHIUDERE_INILAV_USCITA => ResourceManager.GetString("USRMSGTXT_CHIUDERE_INILAV_USCITA", resourceCulture);
        public static string USRMSGTXT_CLIENTE_LOCKED => ResourceManager.GetString("USRMSGTXT_CLIENTE_LOCKED", resourceCulture);
        public static string USRMSGTXT_CONF_CHANGE_ATT_LAV_INCORSO => ResourceManager.GetString("USRMSGTXT_CONF_CHANGE_ATT_LAV_INCORSO", resourceCulture);
        public static string USRMSGTXT_CONF_CONV_OLTREDB => ResourceManager.GetString("USRMSGTXT_CONF_CONV_OLTREDB", resourceCulture);
        public static string USRMSGTXT_CONF_DEL_VOCI => ResourceManager.GetString("USRMSGTXT_CONF_DEL_VOCI", resourceCulture);
        public static string USRMSGTXT_CONF_ENDLAV => ResourceManager.GetString("USRMSGTXT_CONF_ENDLAV", resourceCulture);
        public static string USRMSGTXT_CONF_FINE_I40_SESSION => ResourceManager.GetString("USRMSGTXT_CONF_FINE_I40_SESSION", resourceCulture);
        public static string USRMSGTXT_CONF_INSERT_SCHEDALAV => ResourceManager.GetString("USRMSGTXT_CONF_INSERT_SCHEDALAV", resourceCulture);
        public static string USRMSGTXT_CONF_SPOSTA_IN_NEXT_REP => ResourceManager.GetString("USRMSGTXT_CONF_SPOSTA_IN_NEXT_REP", resourceCulture);
        public static string USRMSGTXT_CONF_SPOSTA_LAV => ResourceManager.GetString("USRMSGTXT_CONF_SPOSTA_LAV", resourceCulture);
        public static string USRMSGTXT_CONV_PLEASE_WAIT => ResourceManager.GetString("USRMSGTXT_CONV_PLEASE_WAIT", resourceCulture);
        public static string USRMSGTXT_DATA_WILL_NOT_SAVED => ResourceManager.GetString("USRMSGTXT_DATA_WILL_NOT_SAVED", resourceCulture);
        public static string USRMSGTXT_ENTRATA => ResourceManager.GetString("USRMSGTXT_ENTRATA", resourceCulture);
        public static string USRMSGTXT_ENTRATA_GIAEXIST => ResourceManager.GetString("USRMSGTXT_ENTRATA_GIAEXIST", resourceCulture);
        public static string USRMSGTXT_ENTRATA_OK => ResourceManager.GetString("USRMSGTXT_ENTRATA_OK", resourceCulture);
        public static string USRMSGTXT_EXIST_CONS => ResourceManager.GetString("USRMSGTXT_EXIST_CONS", resourceCulture);
        public static string USRMSGTXT_EXIST_LAVINCORSO_NO_TERMLAV => ResourceManager.GetString("USRMSGTXT_EXIST_LAVINCORSO_NO_TERMLAV", resourceCulture);
        public static string USRMSGTXT_FINELAV => ResourceManager.GetString("USRMSGTXT_FINELAV", resourceCulture);
        public static string USRMSGTXT_FINELAV_AUTOM => ResourceManager.GetString("USRMSGTXT_FINELAV_AUTOM", resourceCulture);
        public static string USRMSGTXT_FINELAV_OK => ResourceManager.GetString("USRMSGTXT_FINELAV_OK", resourceCulture);
        public static string USRMSGTXT_INILAV => ResourceManager.GetString("USRMSGTXT_INILAV", resourceCulture);
        public static string USRMSGTXT_INILAV_GIAEXIST => ResourceManager.GetString("USRMSGTXT_INILAV_GIAEXIST", resourceCulture);
        public static string USRMSGTXT_INILAV_MULTIPLA_X_I40 => ResourceManager.GetString("USRMSGTXT_INILAV_MULTIPLA_X_I40", resourceCulture);
        public static string USRMSGTXT_INILAV_OK => ResourceManager.GetString("USRMSGTXT_INILAV_OK", resourceCulture);
        public static string USRMSGTXT_LOAD_SKIN_FAILED => ResourceManager.GetString("USRMSGTXT_LOAD_SKIN_FAILED", resourceCulture);
        public static string USRMSGTXT_LOCK_FAILED => ResourceManager.GetString("USRMSGTXT_LOCK_FAILED", resourceCulture);
        public static string USRMSGTXT_MEM_FAILED => ResourceManager.GetString("USRMSGTXT_MEM_FAILED", resourceCulture);
        public static string USRMSGTXT_MEM_OK => ResourceManager.GetString("USRMSGTXT_MEM_OK", resourceCulture);
        public static string USRMSGTXT_MSGBOX_TIMEOUT => ResourceManager.GetString("USRMSGTXT_MSGBOX_TIMEOUT", resourceCulture);
        public static string USRMSGTXT_NEWLAV_DISABLED => ResourceManager.GetString("USRMSGTXT_NEWLAV_DISABLED", resourceCulture);
        public static string USRMSGTXT_NOTA_LAV_CONTEMP => ResourceManager.GetString("USRMSGTXT_NOTA_LAV_CONTEMP", resourceCulture);
        public static string USRMSGTXT_NO_ENT_FOR_INILAV_NOW => ResourceManager.GetString("USRMSGTXT_NO_ENT_FOR_INILAV_NOW", resourceCulture);
        public static string USRMSGTXT_NO_TIMB_ENT => ResourceManager.GetString("USRMSGTXT_NO_TIMB_ENT", resourceCulture);
        public static string USRMSGTXT_OUTOFMEMORY_EXCEPTION => ResourceManager.GetString("USRMSGTXT_OUTOFMEMORY_EXCEPTION", resourceCulture);
        public static string USRMSGTXT_PAUSALAV_OK => ResourceManager.GetString("USRMSGTXT_PAUSALAV_OK", resourceCulture);
        public static string USRMSGTXT_PIN_ERRATO => ResourceManager.GetString("USRMSGTXT_PIN_ERRATO", resourceCulture);
        public static string USRMSGTXT_RIPRESALAV_OK => ResourceManager.GetString("USRMSGTXT_RIPRESALAV_OK", resourceCulture);
        public static string USRMSGTXT_STOP => ResourceManager.GetString("USRMSGTXT_STOP", resourceCulture);
        public static string USRMSGTXT_STOP_APP => ResourceManager.GetString("USRMSGTXT_STOP_APP", resourceCulture);
        public static string USRMSGTXT_STOP_DATI_LOCKED => ResourceManager.GetString("USRMSGTXT_STOP_DATI_LOCKED", resourceCulture);
        public static string USRMSGTXT_SWITCHTO_ESTERNA => ResourceManager.GetString("USRMSGTXT_SWITCHTO_ESTERNA", resourceCulture);
        public static string USRMSGTXT_USCITA => ResourceManager.GetString("USRMSGTXT_USCITA", resourceCulture);
        public static string USRMSGTXT_USCITA_OK => ResourceManager.GetString("USRMSGTXT_USCITA_OK", resourceCulture);
        public static string USRMSGTXT_USCITA_TOUCHFLOW => ResourceManager.GetString("USRMSGTXT_USCITA_TOUCHFLOW", resourceCulture);
        public static string USRMSGTXT_WRITE_COPPIA_INIFINELAV_OK => ResourceManager.GetString("USRMSGTXT_WRITE_COPPIA_INIFINELAV_OK", resourceCulture);
        public static string USRMSGTXT_WRITE_FINELAVORI_OK => ResourceManager.GetString("USRMSGTXT_WRITE_FINELAVORI_OK", resourceCulture);
    }
}
