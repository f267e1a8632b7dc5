/*
 * Runs the main touch window of a shop-floor punch terminal. An operator picks their name, then a
 * job, an activity and, when enabled, a machine resource, and the window writes entry, exit, work
 * start, pause and end punches through App.ThisApp.HandleData. Navigation is one Pagina value. Its
 * setters reload the page's lists through SetupPagine and notify every page flag, so the XAML
 * shows one panel at a time. Most steps share the m_sbResMsg buffer: callees append error text,
 * and callers test its length to decide failure, then show and clear it. An inactivity timer sends
 * the window back to the operator page, and modal dialogs are wrapped by Blur and UnBlur.
 */
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using DRAROTEC.Common.Sys;
using DRAROTEC.Common.Text;
using DRAROTEC.Data;
using DRAROTEC.Media.Imaging;
using DRAROTEC.Touch.Data;
using DRAROTEC.Touch.Data.BackupErrori;
using DRAROTEC.Touch.Data.DAL;
using DRAROTEC.Touch.Data.DAL.Database;
using DRAROTEC.Touch.Data.DAL.Database.Setup;
using DRAROTEC.Touch.Data.DAL.Scadenze;
using DRAROTEC.Touch.Data.DAL.Setup;
using DRAROTEC.Touch.Data.DAL.Timbrature;
using DRAROTEC.Touch.Data.DataUpdate;
using DRAROTEC.Touch.Data.Utility;
using DRAROTEC.Touch.Resources.Properties;
using DRAROTEC.Touch.Windows;
using DRAROTEC.Touch.Windows.Controls.UserControls;
using DRAROTEC.Windows;
using DRAROTEC.Windows.Controls.ExtendedControls;
using WandCommonView;
using WandModel;

namespace DRAROTEC.Touch.TouchFlow
{
    /// <summary>
    /// Logica di interazione per MainWnd.xaml
    /// </summary>
    public partial class MainWnd : Window, INotifyPropertyChanged
    {
        #region Data Members

        private Terminale m_TERMINALE;
        private Operaio2 m_OPE_SEL;
        /// <summary>
        /// Result buffer shared by almost every flow. Data-layer calls append error or result text
        /// here. Callers treat a non-empty buffer as failure, or as a message to show, and then
        /// clear it. Text left over from one step can block the next step or appear inside its
        /// message, so most flows clear it before they start.
        /// </summary>
        public StringBuilder m_sbResMsg = new StringBuilder();
        private string m_strDescrizione = string.Empty;
        private bool m_bGestiscePiuDiUnReparto;
        private bool m_bExistsUserLogo;
        private string m_strCopyright = string.Empty;
        private string m_strArchivioInUso = string.Empty;
        private bool m_bBtnLoadAllOpe;
        private bool m_bBtnLoadAllLav;
        private bool m_bBtnLoadAllAtt;
        /// <summary>
        /// Set by DoPageBack just before the page changes. The next Operai page setup then keeps
        /// the current load-all choices instead of resetting them, and SetupPagine clears this flag
        /// again at the end of that setup.
        /// </summary>
        private bool m_bBtnIndietroEvent;
        /// <summary>
        /// When true, a successful DoTimbraInizioLav also ends
        /// App.ThisApp.SelectedData.CommessaInLav automatically, right after the new start.
        /// DoPreElabInizioLavoro sets it when exactly one job is in work and the rules call for it.
        /// Every Operai page setup clears it.
        /// </summary>
        private bool m_bEseguiFineLavAutom;
        /// <summary>
        /// Guards the combo SelectionChanged handlers against their own re-entry. A handler sets it
        /// just before it changes a combo's selection itself, through UnselectItem or
        /// SelectedValue. The nested SelectionChanged call then finds it set, clears it and returns
        /// without acting.
        /// </summary>
        private bool m_bIgnoreSelChanged;
        private BlurEffect m_blurEffect = new BlurEffect();
        /// <summary>
        /// Inactivity timer. Each tick stops it and sends the window back to the operator page.
        /// DoTimerOpAction is the only code that starts or stops it.
        /// </summary>
        private DispatcherTimer m_DTimerOperazioni = new DispatcherTimer();
        /// <summary>
        /// Protection timer, started by CheckAndStartTimerProt. Its first tick shows the protection
        /// message and shuts the application down.
        /// </summary>
        private DispatcherTimer m_DTimerProtezione = new DispatcherTimer();
        /// <summary>
        /// Counts operator selections, so the protection check can rerun every
        /// LIMITE_TRANSAZIONI_PER_DOPROT selections. Example: selections 1 to 9 only count up; the
        /// 10th resets the counter to 0 and calls DoProt.
        /// </summary>
        private int m_iCounterTransazioni;
        private const int LIMITE_TRANSAZIONI_PER_DOPROT = 10;
        private CAttivitaOperaiList m_lstAttOpe;
        /// <summary>
        /// Each sort column remembers its last direction, and a click on its button flips the
        /// direction before sorting. The plate column starts Descending, so its first click sorts
        /// ascending. The other three start Ascending, so their first click sorts descending.
        /// </summary>
        private ListSortDirection m_sortdirDescrVeic = ListSortDirection.Ascending;
        private ListSortDirection m_sortdirCuboM = ListSortDirection.Ascending;
        private ListSortDirection m_sortdirTarga = ListSortDirection.Descending;
        private ListSortDirection m_sortdirDataPrevistaCons = ListSortDirection.Ascending;
        /// <summary>
        /// Delegate created once in the constructor and handed to every CommessaSearchFilter that
        /// AssignDataToLbCommesseDaLav builds. Applying a filter calls it, which restarts the
        /// inactivity timer.
        /// </summary>
        private CommessaSearchFilter.FiltroApplicatoCallBack ApplicatoFiltroCommesseDaLavCallBack;

        #endregion

        #region Constructors

        public MainWnd()
        {
            InitializeComponent();

            // The feature flags are auto-properties with no change notification. They are read
            // here, before DataContext is assigned at the end of the constructor, so bindings pick
            // up their final values on the first evaluation.
            this.Terminale = App.ThisApp.Terminale;
            this.IsFotoEnabled = App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.FOTOGRAFIE);
            this.IsStatoAttOpeVisible = App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.STATO_ATT_OPE);
            this.IsIndustria40Enabled = App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.INDUSTRIA_40);

            // When the MAXIMIZED behavior is on, the window is maximized first. If the behavior's
            // stored value parses as a WindowState name such as "Normal", that value replaces it.
            // Text that does not parse leaves the window maximized.
            if (App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.MAXIMIZED))
            {
                WindowState = WindowState.Maximized;
                WindowState val;

                if (Enum.TryParse<WindowState>(App.ThisApp.HandleData.UIControlsState.GetUIControlValue(BehaviorIDs.MAXIMIZED), out val))
                {
                    WindowState = val;
                }
            }

            // Same pattern for the border style: the behavior turns it to None, and a stored value
            // that parses as a WindowStyle name replaces that.
            if (App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.SET_WINDOW_STYLE))
            {
                WindowStyle = WindowStyle.None;
                WindowStyle val;

                if (Enum.TryParse<WindowStyle>(App.ThisApp.HandleData.UIControlsState.GetUIControlValue(BehaviorIDs.SET_WINDOW_STYLE), out val))
                {
                    WindowStyle = val;
                }
            }

            m_DTimerOperazioni.Tick += OnTimerOperazioniTick;
            m_DTimerProtezione.Tick += OnTimerProtezioneTick;

            // Handled at window level, so the CmdBtnClickEvent raised by any OurCmdButton inside
            // the list item templates bubbles up to OnCmdBtnClick. That handler tells the buttons
            // apart by their Tag.
            this.AddHandler(DRAROTEC.Touch.Windows.Controls.UserControls.OurCmdButton.CmdBtnClickEvent, new RoutedEventHandler(OnCmdBtnClick));
            // The window is its own binding source. The XAML binds straight to the page flags,
            // duration fields, sort flags and header properties declared here.
            this.DataContext = this;

            ApplicatoFiltroCommesseDaLavCallBack = new CommessaSearchFilter.FiltroApplicatoCallBack(ApplicatoFiltroCommesseDaLav);
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The INotifyPropertyChangedAdded
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String strPropName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strPropName));
            }
        }

        #endregion //INotifyPropertyChanged Members

        #region Data Properties

        /// <summary>
        /// Pages in navigation order. The values run from 1 to 6 with no gaps, and DoPageBack goes
        /// back by subtracting one from the byte value, so reordering or inserting members changes
        /// where the Back button leads.
        /// </summary>
        public enum Pagina : byte
        {
            Operai = 0x01,
            EntrataUscita = 0x02,
            Lavorazioni = 0x03,
            Mansioni = 0x04,
            RisorseI40 = 0x05,
            DurataLavoro = 0x06
        }

        private Pagina m_PaginaSel = Pagina.Operai;

        /// <summary>
        /// The setter stores the page and runs SetupPagine, which reloads that page's data before
        /// any binding hears of the change. It then notifies all six page flags and
        /// AssociazioniSuTerminaleAbilitate. Assigning the page that is already current still runs
        /// SetupPagine, so the lists reload.
        /// </summary>
        public Pagina PaginaSel
        {
            get
            {
                return m_PaginaSel;
            }
            set
            {
                m_PaginaSel = value;
                SetupPagine();
                OnPropertyChanged("IsPageOperai");
                OnPropertyChanged("IsPageEntrataUscita");
                OnPropertyChanged("IsPageLavorazioni");
                OnPropertyChanged("IsPageMansioni");
                OnPropertyChanged("IsPageDurataLavoro");
                OnPropertyChanged("IsPageRisorseI40");
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        /// <summary>
        /// Each IsPage flag reads as "this is the current page". Assigning it any value, even
        /// false, selects that page and repeats the PaginaSel setter's setup and notifications.
        /// Every assignment in this window passes true.
        /// </summary>
        public bool IsPageOperai
        {
            get
            {
                return m_PaginaSel == Pagina.Operai;
            }
            set
            {
                m_PaginaSel = Pagina.Operai;
                SetupPagine();
                OnPropertyChanged("IsPageOperai");
                OnPropertyChanged("IsPageEntrataUscita");
                OnPropertyChanged("IsPageLavorazioni");
                OnPropertyChanged("IsPageMansioni");
                OnPropertyChanged("IsPageDurataLavoro");
                OnPropertyChanged("IsPageRisorseI40");
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        public bool IsPageEntrataUscita
        {
            get
            {
                return m_PaginaSel == Pagina.EntrataUscita;
            }
            set
            {
                m_PaginaSel = Pagina.EntrataUscita;
                SetupPagine();
                OnPropertyChanged("IsPageOperai");
                OnPropertyChanged("IsPageEntrataUscita");
                OnPropertyChanged("IsPageLavorazioni");
                OnPropertyChanged("IsPageMansioni");
                OnPropertyChanged("IsPageDurataLavoro");
                OnPropertyChanged("IsPageRisorseI40");
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        public bool IsPageLavorazioni
        {
            get
            {
                return m_PaginaSel == Pagina.Lavorazioni;
            }
            set
            {
                m_PaginaSel = Pagina.Lavorazioni;
                SetupPagine();
                OnPropertyChanged("IsPageOperai");
                OnPropertyChanged("IsPageEntrataUscita");
                OnPropertyChanged("IsPageLavorazioni");
                OnPropertyChanged("IsPageMansioni");
                OnPropertyChanged("IsPageDurataLavoro");
                OnPropertyChanged("IsPageRisorseI40");
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        public bool IsPageMansioni
        {
            get
            {
                return m_PaginaSel == Pagina.Mansioni;
            }
            set
            {
                m_PaginaSel = Pagina.Mansioni;
                SetupPagine();
                OnPropertyChanged("IsPageOperai");
                OnPropertyChanged("IsPageEntrataUscita");
                OnPropertyChanged("IsPageLavorazioni");
                OnPropertyChanged("IsPageMansioni");
                OnPropertyChanged("IsPageDurataLavoro");
                OnPropertyChanged("IsPageRisorseI40");
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        public bool IsPageDurataLavoro
        {
            get
            {
                return m_PaginaSel == Pagina.DurataLavoro;
            }

            set
            {
                m_PaginaSel = Pagina.DurataLavoro;
                SetupPagine();
                OnPropertyChanged("IsPageOperai");
                OnPropertyChanged("IsPageEntrataUscita");
                OnPropertyChanged("IsPageLavorazioni");
                OnPropertyChanged("IsPageMansioni");
                OnPropertyChanged("IsPageDurataLavoro");
                OnPropertyChanged("IsPageRisorseI40");
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        public bool IsPageRisorseI40
        {
            get
            {
                return m_PaginaSel == Pagina.RisorseI40;
            }
            set
            {
                m_PaginaSel = Pagina.RisorseI40;
                SetupPagine();
                OnPropertyChanged("IsPageOperai");
                OnPropertyChanged("IsPageEntrataUscita");
                OnPropertyChanged("IsPageLavorazioni");
                OnPropertyChanged("IsPageMansioni");
                OnPropertyChanged("IsPageDurataLavoro");
                OnPropertyChanged("IsPageRisorseI40");
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        private int m_OreDurataLavoro;
        /// <summary>
        /// Hours accept 0 to 99, and values outside that range are ignored, not clamped. Example:
        /// at 0 the decrement button tries -1, which is rejected, so the field stays 0; at 99 an
        /// increment to 100 is rejected too. The number and its string form are both notified, so
        /// either binding refreshes.
        /// </summary>
        public int OreDurataLavoro
        {
            get
            {
                return m_OreDurataLavoro;
            }
            set
            {
                if (value >= 0 && value < 100)
                {
                    if (m_OreDurataLavoro != value)
                    {
                        m_OreDurataLavoro = value;
                        OnPropertyChanged("OreDurataLavoro");
                        OnPropertyChanged("OreDurataLavoroAsString");
                    }
                }
            }
        }

        public string OreDurataLavoroAsString
        {
            get
            {
                return OreDurataLavoro.ToString();
            }
            // Text that is not an integer, or is out of range, leaves the hours unchanged.
            set
            {
                int parsedInt = 0;
                if (Int32.TryParse(value, out parsedInt) && parsedInt != m_OreDurataLavoro)
                {
                    OreDurataLavoro = parsedInt;
                }
            }
        }

        private int m_MinDurataLavoro;
        /// <summary>
        /// Minutes accept 0 to 59 and never carry into the hours. At 59, an increment to 60 is
        /// rejected, so the minutes stay at 59 and the hours do not change.
        /// </summary>
        public int MinDurataLavoro
        {
            get
            {
                return m_MinDurataLavoro;
            }
            set
            {
                if (value >= 0 && value < 60)
                {
                    if (m_MinDurataLavoro != value)
                    {
                        m_MinDurataLavoro = value;
                        OnPropertyChanged("MinDurataLavoro");
                        OnPropertyChanged("MinDurataLavoroAsString");
                    }
                }
            }
        }

        public string MinDurataLavoroAsString
        {
            get
            {
                return MinDurataLavoro.ToString();
            }
            // Text that is not an integer, or is out of range, leaves the minutes unchanged.
            set
            {
                int parsedInt = 0;
                if (Int32.TryParse(value, out parsedInt) && parsedInt != m_MinDurataLavoro)
                {
                    MinDurataLavoro = parsedInt;
                }
            }
        }

        /// <summary>
        /// Header text. Window_ContentRendered and the department combo build it from the
        /// terminal's verbose description, followed by " - " and the department when one applies.
        /// </summary>
        public string Descrizione
        {
            get
            {
                return m_strDescrizione;
            }
            set
            {
                m_strDescrizione = value;
                OnPropertyChanged("Descrizione");
            }
        }

        /// <summary>
        /// Set at startup from whether more than one department was loaded.
        /// </summary>
        public bool GestiscePiuDiUnReparto
        {
            get
            {
                return m_bGestiscePiuDiUnReparto;
            }
            set
            {
                m_bGestiscePiuDiUnReparto = value;
                OnPropertyChanged("GestiscePiuDiUnReparto");
            }
        }

        public Terminale Terminale
        {
            get
            {
                return m_TERMINALE;
            }
            set
            {
                m_TERMINALE = value;
                OnPropertyChanged("Terminale");
            }
        }

        /// <summary>
        /// Operator shown in the header. The punch methods do not read this property; they read
        /// App.ThisApp.SelectedData.Operaio, which the operator list handler sets to the same
        /// object.
        /// </summary>
        public Operaio2 OperaioSel
        {
            get
            {
                return m_OPE_SEL;
            }
            set
            {
                m_OPE_SEL = value;
                OnPropertyChanged("OperaioSel");
            }
        }

        /// <summary>
        /// Terminals loaded by HandleData and assigned at startup. When the list is empty, the
        /// terminal's option to move jobs to another terminal is switched off.
        /// </summary>
        public Terminali AltriTerminali { get; set; }

        /// <summary>
        /// Filled by GetAttivitaOperai when an operator is selected. Unlike most properties here,
        /// it raises no change notification.
        /// </summary>
        public CAttivitaOperaiList AttivitaOperai
        {
            get
            {
                return m_lstAttOpe;
            }
            set
            {
                m_lstAttOpe = value;
            }
        }

        public bool ExistsUserLogo
        {
            get
            {
                return m_bExistsUserLogo;
            }
            set
            {
                m_bExistsUserLogo = value;
                OnPropertyChanged("ExistsUserLogo");
            }
        }

        public string Copyright
        {
            get
            {
                return m_strCopyright;
            }
            set
            {
                m_strCopyright = value;
                OnPropertyChanged("Copyright");
            }
        }

        public string ArchivioInUso
        {
            get
            {
                return m_strArchivioInUso;
            }
            set
            {
                m_strArchivioInUso = value;
            }
        }

        /// <summary>
        /// Computed on every read. It is true only in analytic differentiation with a terminal set;
        /// then the Operai and Mansioni pages return the operator-activity association flag, and
        /// the Lavorazioni page returns the operator-job flag. Every other case gives false. The
        /// setter ignores the value and only raises the notification, so bindings re-read the
        /// getter.
        /// </summary>
        public bool AssociazioniSuTerminaleAbilitate
        {
            get
            {
                if (App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffAnalitica && Terminale != null)
                {
                    if (IsPageOperai || IsPageMansioni)
                    {
                        return Terminale.AssociazioniTermOpeManAbilitate;
                    }
                    else if (IsPageLavorazioni)
                    {
                        return Terminale.AssociazioniTermOpeLavAbilitate;
                    }
                }

                return false;
            }
            set
            {
                OnPropertyChanged("AssociazioniSuTerminaleAbilitate");
            }
        }

        /// <summary>
        /// Feature switches read once in the constructor from the UIControlsState behaviors.
        /// </summary>
        public bool IsFotoEnabled { set; get; }
        public bool IsStatoAttOpeVisible { set; get; }
        public bool IsIndustria40Enabled { set; get; }

        /// <summary>
        /// Vehicle description is the initial sort. Reading any of the four sort flags while it is
        /// true clears the other three through their setters and puts the selected-item shadow on
        /// its button. Reading it while false removes the shadow. Once the bindings have read the
        /// flags, at most one stays true and only its button is highlighted.
        /// </summary>
        private bool m_bIsOrderByVeiDescr = true;
        public bool IsOrderByVeiDescr
        {
            get
            {
                if (m_bIsOrderByVeiDescr)
                {
                    IsOrderByCubo = IsOrderByVeiTarga = IsOrderByDataPrevConsegna = false;
                    BTN_ORDER_BY_VEIDESCR.Effect = this.FindResource("SELECTED_ITEM_SHADOW_EFFECT") as DropShadowEffect;
                }
                else
                {
                    BTN_ORDER_BY_VEIDESCR.Effect = null;
                }

                return m_bIsOrderByVeiDescr;
            }
            set
            {
                m_bIsOrderByVeiDescr = value;
                OnPropertyChanged("IsOrderByVeiDescr");
                OnPropertyChanged("IsOrderByVeiDescrDesc");
                OnPropertyChanged("IsOrderByVeiDescrAsc");
            }
        }
        /// <summary>
        /// A direction flag is true only when this column is the active sort and its stored
        /// direction matches. While another column sorts, both direction flags of this column are
        /// false.
        /// </summary>
        public bool IsOrderByVeiDescrDesc
        {
            get
            {
                return IsOrderByVeiDescr && (m_sortdirDescrVeic == ListSortDirection.Descending);
            }
        }
        public bool IsOrderByVeiDescrAsc
        {
            get
            {
                return IsOrderByVeiDescr && (m_sortdirDescrVeic == ListSortDirection.Ascending);
            }
        }

        private bool m_bIsOrderByCubo;
        public bool IsOrderByCubo
        {
            get
            {
                if (m_bIsOrderByCubo)
                {
                    IsOrderByVeiDescr = IsOrderByVeiTarga = IsOrderByDataPrevConsegna = false;
                    BTN_ORDER_BY_CUBOM.Effect = this.FindResource("SELECTED_ITEM_SHADOW_EFFECT") as DropShadowEffect;
                }
                else
                {
                    BTN_ORDER_BY_CUBOM.Effect = null;
                }

                return m_bIsOrderByCubo;
            }
            set
            {
                m_bIsOrderByCubo = value;
                OnPropertyChanged("IsOrderByCubo");
                OnPropertyChanged("IsOrderByCuboDesc");
                OnPropertyChanged("IsOrderByCuboAsc");
            }
        }
        public bool IsOrderByCuboDesc
        {
            get
            {
                return IsOrderByCubo && (m_sortdirCuboM == ListSortDirection.Descending);
            }
        }
        public bool IsOrderByCuboAsc
        {
            get
            {
                return IsOrderByCubo && (m_sortdirCuboM == ListSortDirection.Ascending);
            }
        }

        private bool m_bIsOrderByVeiTarga;
        public bool IsOrderByVeiTarga
        {
            get
            {
                if (m_bIsOrderByVeiTarga)
                {
                    IsOrderByVeiDescr = IsOrderByCubo = IsOrderByDataPrevConsegna = false;
                    BTN_ORDER_BY_TARGA.Effect = this.FindResource("SELECTED_ITEM_SHADOW_EFFECT") as DropShadowEffect;
                }
                else
                {
                    BTN_ORDER_BY_TARGA.Effect = null;
                }

                return m_bIsOrderByVeiTarga;
            }
            set
            {
                m_bIsOrderByVeiTarga = value;
                OnPropertyChanged("IsOrderByVeiTarga");
                OnPropertyChanged("IsOrderByVeiTargaDesc");
                OnPropertyChanged("IsOrderByVeiTargaAsc");
            }
        }
        public bool IsOrderByVeiTargaDesc
        {
            get
            {
                return IsOrderByVeiTarga && (m_sortdirTarga == ListSortDirection.Descending);
            }
        }
        public bool IsOrderByVeiTargaAsc
        {
            get
            {
                return IsOrderByVeiTarga && (m_sortdirTarga == ListSortDirection.Ascending);
            }
        }
        private bool m_bIsOrderByDataPrevConsegna;
        public bool IsOrderByDataPrevConsegna
        {
            get
            {
                if (m_bIsOrderByDataPrevConsegna)
                {
                    IsOrderByVeiDescr = IsOrderByVeiTarga = IsOrderByCubo = false;
                    BTN_ORDER_BY_DATA_PREVISTA_CONS.Effect = this.FindResource("SELECTED_ITEM_SHADOW_EFFECT") as DropShadowEffect;
                }
                else
                {
                    BTN_ORDER_BY_DATA_PREVISTA_CONS.Effect = null;
                }

                return m_bIsOrderByDataPrevConsegna;
            }
            set
            {
                m_bIsOrderByDataPrevConsegna = value;
                OnPropertyChanged("IsOrderByDataPrevConsegna");
                OnPropertyChanged("IsOrderByDataPrevConsegnaDesc");
                OnPropertyChanged("IsOrderByDataPrevConsegnaAsc");
            }
        }
        public bool IsOrderByDataPrevConsegnaDesc
        {
            get
            {
                return IsOrderByDataPrevConsegna && (m_sortdirDataPrevistaCons == ListSortDirection.Descending);
            }
        }
        public bool IsOrderByDataPrevConsegnaAsc
        {
            get
            {
                return IsOrderByDataPrevConsegna && (m_sortdirDataPrevistaCons == ListSortDirection.Ascending);
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Questo metodo ha il compito di metodo di controllo di runtime
        /// se non è soddisfatta la condizione di runtime (numero di
        /// clients abilitati e DataVers), fa partire il timer di protezione
        /// </summary>
        /// <returns></returns>
        private bool CheckAndStartTimerProt()
        {
            // When the application may not run, the protection timer is started with a 100 ms
            // interval and the method returns true. Startup returns early on true. The operator
            // selection handler ignores the result and carries on until the tick shuts the
            // application down.
            if (!App.ThisApp.CanRun())
            {
                m_DTimerProtezione.Interval = TimeSpan.FromMilliseconds(100);
                m_DTimerProtezione.Start();
                return true;
            }

            return false;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Sets the load-all mode of all three lists (operators, jobs to do, activities) to the
        /// same value.
        /// </summary>
        private void BtnLoadAllDefaultState(bool bBtnLoadAllDefaultState)
        {
            m_bBtnLoadAllOpe = bBtnLoadAllDefaultState;
            m_bBtnLoadAllLav = bBtnLoadAllDefaultState;
            m_bBtnLoadAllAtt = bBtnLoadAllDefaultState;
        }

        /// <summary>
        /// Picks a load type, loads the operators, then gives each one a status color. External
        /// mode loads BY_DATA_EXPORT. A forced load uses ALL with no code. Per-department mode uses
        /// BY_REP with the department code, or NONE when that code is 0. Otherwise, with a terminal
        /// code above 0, BY_TERM applies only in analytic mode with operator-activity associations
        /// on; any other case keeps ALL, still passing the terminal code. Example: department mode
        /// with department code 0 loads no operators.
        /// </summary>
        private void AssignDataToLbOperai(bool bForzaLoadTutto)
        {
            string sCodDiffSel = String.Empty;
            LoadTypes loadType = LoadTypes.ALL;

            if (App.ThisApp.IsModalitaOperativaEsterna)
            {
                loadType = LoadTypes.BY_DATA_EXPORT;
            }
            else
            {
                if (!bForzaLoadTutto)
                {
                    if (App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffPerReparto)
                    {
                        loadType = LoadTypes.BY_REP;
                        // Per-department mode also writes the department handled by the touch flow
                        // back into the terminal. GetAttivitaOperai later reads it from there.
                        Terminale.CodiceRepartoGestito = App.ThisApp.HandleData.Reparti.RepartoGestitoDalTouchFlow.RepCod;
                        sCodDiffSel = Terminale.CodiceRepartoGestito.ToString();
                        if (Terminale.CodiceRepartoGestito == 0)
                        {
                            loadType = LoadTypes.NONE;
                        }
                    }
                    else if (Terminale.TermCod > 0)
                    {
                        sCodDiffSel = Terminale.TermCod.ToString();
                        if (App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffAnalitica && Terminale.AssociazioniTermOpeManAbilitate)
                        {
                            loadType = LoadTypes.BY_TERM;
                        }
                    }
                }
            }

            App.ThisApp.HandleData.LoadOperai(loadType, sCodDiffSel, App.ThisApp.IsModalitaOperativaEsterna, m_sbResMsg);
            // Status colors, first match wins: company hours in work, then any running work start
            // punch, then an entry without an exit, else the default color. Each test is a
            // separate data-layer query per operator, so the cost grows with the length of the
            // list.
            foreach (Operaio2 ope in App.ThisApp.HandleData.OperaiList)
            {
                App.ThisApp.HandleData.GetDataEntrataSenzaUscita(ope, App.ThisApp.IsModalitaOperativaEsterna, m_sbResMsg);
                if (App.ThisApp.HandleData.ExistsOreAziendaInLav(ope.OpeCod, App.ThisApp.IsModalitaOperativaEsterna, m_sbResMsg))
                {
                    ope.OpeStatusColorString = "sc#1, 1, 0.27, 0";
                }
                else if (App.ThisApp.HandleData.ExistsTimbratura(CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE, true, false, true, false, App.ThisApp.IsModalitaOperativaEsterna, ope.OpeCod, 0, 0, m_sbResMsg))
                {
                    ope.OpeStatusColorString = "sc#1, 1, 0, 0";
                }
                else if (ope.ExistsEntrataSenzaUscita)
                {
                    ope.OpeStatusColorString = "sc#1, 0.00946, 0.5062, 0";
                }
                else
                {
                    ope.OpeStatusColorString = "sc#1, 0.35, 0.35, 0.35";
                }
            }

            LB_OPERAI.DataContext = App.ThisApp.HandleData.OperaiList;
        }

        /// <summary>
        /// Returns false and leaves the list untouched when loading the jobs to do fails. On
        /// success it binds the list, clears both search boxes and attaches a new
        /// CommessaSearchFilter to the default view of App.ThisApp.CommesseDaLav, so typing in
        /// either box filters that view.
        /// </summary>
        private bool AssignDataToLbCommesseDaLav(bool bForzaLoadTutto)
        {
            if (!App.ThisApp.LoadCommesseDaLav(bForzaLoadTutto, m_sbResMsg))
            {
                return false;
            }

            // MakeTheDifferenceDaLavInLav runs only when at least one job is in work.
            if (App.ThisApp.CommesseInLav.Count > 0)
            {
                App.ThisApp.MakeTheDifferenceDaLavInLav();
            }

            LB_COMMESSE_DA_LAVORARE.DataContext = App.ThisApp.CommesseDaLav;
            TBOX_SEARCH_FOR_TARGA.Text = String.Empty;
            TBOX_SEARCH_FOR_DESCR_VEIC.Text = String.Empty;
            new CommessaSearchFilter(CollectionViewSource.GetDefaultView(App.ThisApp.CommesseDaLav), TBOX_SEARCH_FOR_TARGA, TBOX_SEARCH_FOR_DESCR_VEIC, ApplicatoFiltroCommesseDaLavCallBack);

            return true;
        }

        private void ApplicatoFiltroCommesseDaLav()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
        }

        /// <summary>
        /// Uses the same load rules as the operator list, but for activities. Unless the load is
        /// forced, the selected operator's key is passed. Per-department mode passes the department
        /// code, and NONE replaces BY_REP when that code is 0. In analytic mode with associations
        /// on, BY_TERM passes the terminal code through the same iRepCodDiffSel argument. Each call
        /// returns a new list.
        /// </summary>
        private CAttivitaOperaiList GetAttivitaOperai(bool bForzaLoadTutto)
        {
            int iOpeCodDiffSel = 0;
            LoadTypes loadType = LoadTypes.ALL;
            int iRepCodDiffSel = 0;

            if (App.ThisApp.IsModalitaOperativaEsterna)
            {
                loadType = LoadTypes.BY_DATA_EXPORT;
            }
            else
            {
                if (!bForzaLoadTutto)
                {
                    iOpeCodDiffSel = App.ThisApp.SelectedData.Operaio.OpeKey;

                    if (App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffPerReparto)
                    {
                        loadType = LoadTypes.BY_REP;
                        iRepCodDiffSel = Terminale.CodiceRepartoGestito;
                        if (Terminale.CodiceRepartoGestito == 0)
                        {
                            loadType = LoadTypes.NONE;
                        }
                    }
                    else if (App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffAnalitica && Terminale.AssociazioniTermOpeManAbilitate)
                    {
                        loadType = LoadTypes.BY_TERM;
                        iRepCodDiffSel = Terminale.TermCod;
                    }
                }
            }

            CAttivitaOperaiList cAL = new CAttivitaOperaiList();
            App.ThisApp.HandleData.Load(loadType, iRepCodDiffSel, iOpeCodDiffSel, cAL, m_sbResMsg);

            return cAL;
        }

        private void AssignDataToLbAttOpe(bool bForzaLoadTutto)
        {
            LB_ATTIVITA_OPERAI.DataContext = GetAttivitaOperai(bForzaLoadTutto);
        }

        /// <summary>
        /// One extra resource, built with the false flag and described by
        /// APPSTR_DESCR_RISORSA_I40_FAKE, is appended after the loaded resources. The list
        /// therefore always holds at least that entry, even in external mode, where no resources
        /// are loaded.
        /// </summary>
        private void AssignDataToLbRisorseI40()
        {
            RisorseI40 risorseI40 = GetRisorseI40();
            RisorsaI40 risorsaFake = new RisorsaI40(false);
            risorsaFake.Descrizione = DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_DESCR_RISORSA_I40_FAKE;
            risorseI40.Add(risorsaFake);

            LB_RISORSE_I40.DataContext = risorseI40;
        }

        /// <summary>
        /// External mode skips the data layer and returns an empty list.
        /// </summary>
        private RisorseI40 GetRisorseI40()
        {
            if (App.ThisApp.IsModalitaOperativaEsterna)
            {
                return new RisorseI40();
            }
            else
            {
                App.ThisApp.HandleData.LoadRisorseI40(m_sbResMsg, false);
                return App.ThisApp.HandleData.RisorseI40;
            }
        }

        /// <summary>
        /// Runs on every page change, before the page flags are notified. It shows the load-all
        /// button and refreshes the operator label. Then, per page: Operai clears the auto-end
        /// flag, resets the load-all flags unless Back was pressed, and reloads the operators;
        /// Mansioni and RisorseI40 show the job header and clear their list selection; DurataLavoro
        /// zeroes hours and minutes and hides the button, and EntrataUscita hides it too.
        /// </summary>
        private void SetupPagine()
        {
            if (BTN_LOAD_TUTTO.Visibility == System.Windows.Visibility.Hidden)
            {
                BTN_LOAD_TUTTO.Visibility = System.Windows.Visibility.Visible;
            }

            TXTBLK_OPERAIO_SEL.Text = App.ThisApp.SelectedData.Operaio.DescrLungaOperaio;

            if (IsPageOperai)
            {
                m_bEseguiFineLavAutom = false;
                if (!m_bBtnIndietroEvent)
                {
                    // Arriving through Back keeps the previous load-all choices. Any other return
                    // to the operator page starts again with every list filtered.
                    BtnLoadAllDefaultState(false);
                }
                App.ThisApp.HandleData.LoadNotePredefiniteCons();
                AssignDataToLbOperai(m_bBtnLoadAllOpe);
                m_bBtnIndietroEvent = false;
            }

            if (IsPageMansioni)
            {
                TXTBLK_VEIC_DA_LAV.Text = App.ThisApp.SelectedData.CommessaDaLav.Veicolo.Descrizione;
                TXTBLK_CUBOTARGATEL_DA_LAV.Text = App.ThisApp.SelectedData.CommessaDaLav.CuboMTargaVerbose;
                // Clearing the selection lets the same activity be tapped again. The
                // SelectionChanged this raises finds no selected item and returns.
                LB_ATTIVITA_OPERAI.UnselectAll();
            }

            if (IsPageRisorseI40)
            {
                TXTBLK_VEIC_DA_LAV.Text = App.ThisApp.SelectedData.CommessaDaLav.Veicolo.Descrizione;
                TXTBLK_CUBOTARGATEL_DA_LAV.Text = App.ThisApp.SelectedData.CommessaDaLav.CuboMTargaVerbose;
                LB_RISORSE_I40.UnselectAll();
            }

            if (IsPageDurataLavoro)
            {
                // Each visit to the duration page starts from 0 hours and 0 minutes.
                OreDurataLavoro = 0;
                MinDurataLavoro = 0;

                if (BTN_LOAD_TUTTO.Visibility == System.Windows.Visibility.Visible)
                {
                    BTN_LOAD_TUTTO.Visibility = System.Windows.Visibility.Hidden;
                }
            }

            if (IsPageEntrataUscita)
            {
                if (BTN_LOAD_TUTTO.Visibility == System.Windows.Visibility.Visible)
                {
                    BTN_LOAD_TUTTO.Visibility = System.Windows.Visibility.Hidden;
                }
            }

            SetBtnLoadAllContent();
        }

        /// <summary>
        /// Shows "[+]" while the current page's list is filtered and "[-]" while it shows
        /// everything. On pages without a load-all list, the button text is left as it was.
        /// </summary>
        private void SetBtnLoadAllContent()
        {
            if ((IsPageOperai && !m_bBtnLoadAllOpe) || (IsPageLavorazioni && !m_bBtnLoadAllLav) || (IsPageMansioni && !m_bBtnLoadAllAtt))
            {
                BTN_LOAD_TUTTO.Content = "[+]";
            }

            if ((IsPageOperai && m_bBtnLoadAllOpe) || (IsPageLavorazioni && m_bBtnLoadAllLav) || (IsPageMansioni && m_bBtnLoadAllAtt))
            {
                BTN_LOAD_TUTTO.Content = "[-]";
            }
        }

        /// <summary>
        /// Asks the data layer whether the job's work order is still in the work-in-progress state.
        /// If it is not, the job's work is ended through TerminaLavorazioni with the false flag,
        /// and the operator is told that another user changed the state. m_sbResMsg is cleared
        /// afterwards, so the caller finds no leftover text.
        /// </summary>
        private bool IsStatoPraticaCoerente()
        {
            bool res = App.ThisApp.HandleData.IsStatoPraticaLavorazioniInCorso(App.ThisApp.IsModalitaOperativaTF5Stelle,
                                                                               App.ThisApp.IsModalitaOperativaEsterna,
                                                                               App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocAnno,
                                                                               App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocNumero,
                                                                               m_sbResMsg);
            if (!res)
            {
                App.ThisApp.SelectedData.CommessaDaLav.TerminaLavorazioni(LB_COMMESSE_DA_LAVORARE, App.ThisApp.HandleData, false, m_sbResMsg);
                m_sbResMsg.Clear();
                m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_ALERT_CHNG_STATOPRA_DA_ALTRO_UTENTE).Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM1, DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_LAV_IN_CORSO);
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }

            return res;
        }

        /// <summary>
        /// Does nothing unless the terminal enables the timer. RESTART_HIDING_TIMER and STOP_TIMERS
        /// stop a running timer. RESTART_HIDING_TIMER and START_LONG_HIDING_TIMER then start it
        /// with the terminal's maximum inactivity interval, but only away from the Operai page, the
        /// page a tick would switch to. Example: on the job page with a 60000 ms interval, every
        /// RESTART gives the operator another full minute.
        /// </summary>
        private void DoTimerOpAction(WindowsUtility.TimerOpActions TimerOpAction)
        {
            if (Terminale.TimerOperazioniAbilitato)
            {
                if (TimerOpAction == WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER || TimerOpAction == WindowsUtility.TimerOpActions.STOP_TIMERS)
                {
                    if (m_DTimerOperazioni.IsEnabled)
                    {
                        m_DTimerOperazioni.Stop();
                    }
                }
                if (!IsPageOperai)
                {
                    if (TimerOpAction == WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER || TimerOpAction == WindowsUtility.TimerOpActions.START_LONG_HIDING_TIMER)
                    {
                        m_DTimerOperazioni.Interval = TimeSpan.FromMilliseconds(Terminale.DurataMaxInattivitaOperatoreInMilliSec());
                        m_DTimerOperazioni.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Prepares a work start for the chosen job. It checks the work order state, may record a
        /// missing entry, and may arrange for the single job in work to end automatically. Then it
        /// either starts company-hours jobs directly or moves to activity selection. It stops early
        /// on an inconsistent state or on any text in m_sbResMsg.
        /// </summary>
        private void DoPreElabInizioLavoro(Commessa COMMESSA_SEL)
        {
            App.ThisApp.SelectedData.CommessaDaLav = COMMESSA_SEL;
            // Clearing the selection lets the same job be tapped again. The SelectionChanged this
            // raises finds no selected item and returns.
            LB_COMMESSE_DA_LAVORARE.UnselectAll();
            if (!IsStatoPraticaCoerente())
            {
                return;
            }
            bool resDoProc = true;

            // Applies when the terminal has entry and exit buttons, the automatism is on, and the
            // operator has no open entry: the operator is asked to record an entry now. Yes
            // refreshes the open entry and writes an entry punch, and resDoProc then records
            // whether any error text appeared. No leaves resDoProc true, so the start goes on
            // without an entry.
            if (Terminale.ConBottoniEntUsc && App.ThisApp.HandleData.AvvisiAutomatismi.IsEnabled(BehaviorIDs.AUTOMATISMO_NO_ENT_FOR_INILAV) && !App.ThisApp.SelectedData.Operaio.ExistsEntrataSenzaUscita)
            {
                string mbText = App.ThisApp.HandleData.AvvisiAutomatismi.GetTesto(BehaviorIDs.AUTOMATISMO_NO_ENT_FOR_INILAV);
                // Empty behavior text falls back to the resource text. OurMessageBox returns None
                // for empty text, so a Yes/No question could never get Yes.
                if (mbText.Length == 0)
                {
                    mbText = DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_NO_ENT_FOR_INILAV_NOW;
                }

                if (OurMessageBox(mbText, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    m_sbResMsg.Clear();
                    if (App.ThisApp.HandleData.GetDataEntrataSenzaUscita(App.ThisApp.SelectedData.Operaio, App.ThisApp.IsModalitaOperativaEsterna, m_sbResMsg))
                    {
                        m_sbResMsg.Clear();
                        DateTime dtTimbratura = DateTime.Now;
                        if (App.ThisApp.HandleData.RegistraTimbratura(App.ThisApp.IsModalitaOperativaTF5Stelle,
                                                                      App.ThisApp.IsModalitaOperativaEsterna,
                                                                      App.ThisApp.ExportToFileName,
                                                                      App.ThisApp.m_TERMINALE.IdTerminale,
                                                                      App.ThisApp.SelectedData.Operaio.OpeCod,
                                                                      App.ThisApp.SelectedData.AttOpe.BadgeAttCod,
                                                                      null,
                                                                      null,
                                                                      App.ThisApp.SelectedData.CommessaDaLav,
                                                                      App.ThisApp.SelectedData.CommessaInLav,
                                                                      CausaleTimbratura.CAUSALE_ENTRATA,
                                                                      dtTimbratura,
                                                                      false,
                                                                      m_sbResMsg))
                        {
                            App.ThisApp.SelectedData.Operaio.ExistsEntrataSenzaUscita = true;
                            App.ThisApp.SelectedData.Operaio.TimbraturaEntrata = dtTimbratura;
                        }
                    }
                    resDoProc = m_sbResMsg.Length == 0;
                }
            }


            // The question is asked only when exactly one job is in work, durations are off, the
            // automatic-end automatism is off and the show-message-box automatism is on. A Yes
            // answer sets bShowMsgBoxBeLavInCorsoDiv.
            bool bShowMsgBoxBeLavInCorsoDiv = false;
            if (resDoProc && !Terminale.IsDurataLavoroAbilitata &&
                !App.ThisApp.HandleData.AvvisiAutomatismi.IsEnabled(BehaviorIDs.AUTOMATISMO_NO_INILAV_FOR_INILAV) && App.ThisApp.HandleData.AvvisiAutomatismi.IsEnabled(BehaviorIDs.AUTOMATISMO_MOSTRA_MSGBOX_INILAV_SE_LAV_IN_CORSO) &&
                LB_COMMESSE_IN_LAVORAZIONE.Items.Count == 1)
            {
                StringBuilder sbMB = new StringBuilder();
                sbMB.Append(App.ThisApp.HandleData.AvvisiAutomatismi.GetTesto(BehaviorIDs.AUTOMATISMO_MOSTRA_MSGBOX_INILAV_SE_LAV_IN_CORSO));
                if (sbMB.Length == 0)
                {
                    sbMB.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_INILAV_GIAEXIST);
                }

                bShowMsgBoxBeLavInCorsoDiv = OurMessageBox(sbMB.ToString(), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            // && binds tighter than ||, so the test reads: no error, and either (durations off and
            // automatic-end on) or the user answered Yes, and exactly one job in work. Example:
            // durations off, automatic-end on and one job listed in work → that job becomes
            // CommessaInLav and is ended right after the new start.
            if (resDoProc && (!Terminale.IsDurataLavoroAbilitata &&
                 App.ThisApp.HandleData.AvvisiAutomatismi.IsEnabled(BehaviorIDs.AUTOMATISMO_NO_INILAV_FOR_INILAV) ||
                 (bShowMsgBoxBeLavInCorsoDiv)) && LB_COMMESSE_IN_LAVORAZIONE.Items.Count == 1)
            {
                App.ThisApp.SelectedData.CommessaInLav = LB_COMMESSE_IN_LAVORAZIONE.Items[0] as Commessa;
                m_bEseguiFineLavAutom = true;
            }

            if (m_sbResMsg.Length > 0)
            {
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
                return;
            }

            // If the page is no longer Lavorazioni, it changed while a message box was open, as
            // the inactivity tick does. A timeout message is shown instead of going on.
            if (IsPageLavorazioni)
            {
                // Company-hours jobs skip activity selection. They start at once after a
                // confirmation, or go to the duration page when the terminal enables durations.
                if (App.ThisApp.SelectedData.CommessaDaLav.IsOreAzienda)
                {
                    if (!Terminale.IsDurataLavoroAbilitata)
                    {
                        DoTimbraInizioLav(DateTime.Now, true, false, true);
                        return;
                    }
                    IsPageDurataLavoro = true;
                    return;
                }
                AssignDataToLbAttOpe(m_bBtnLoadAllAtt);
                IsPageMansioni = true;

                // With exactly one activity and durations off, that activity is chosen
                // automatically. Without Industria40 the start runs at once with a confirmation,
                // and a declined or failed start clears the list selection. With Industria40
                // nothing is started here and the window stays on Mansioni.
                if (LB_ATTIVITA_OPERAI.Items.Count == 1 && !Terminale.IsDurataLavoroAbilitata)
                {
                    App.ThisApp.SelectedData.AttOpe = LB_ATTIVITA_OPERAI.Items[0] as AttivitaOperai;
                    if (!IsIndustria40Enabled && !DoTimbraInizioLav(DateTime.Now, true, false, true))
                    {
                        LB_ATTIVITA_OPERAI.UnselectAll();
                    }
                }
            }
            else
            {
                OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_MSGBOX_TIMEOUT, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Writes a work start punch at the given time for the selected operator, job and activity.
        /// The steps are: an optional confirmation, Industria40 token handling, the punch itself,
        /// then an optional automatic end of the previous job and the concurrent-work update.
        /// Returns the registration result, and also false when the user declines or cancels.
        /// bSilent suppresses the confirmation and the final message box and leaves the text in
        /// m_sbResMsg for the caller.
        /// </summary>
        private bool DoTimbraInizioLav(DateTime dtTimbraturaInizioLavoro, bool bChiediConferma, bool bGetNewIdentity, bool bGoBack, string sIdentificativoRisorsaI40Sel = null, string sTokenCorrenteRisorsaI40Sel = null, bool bSilent = false)
        {
            // The confirmation lists operator, job, cubo/plate text and activity as colored HTML
            // labels, plus the resource line when Industria40 is on. No returns false before
            // anything is written.
            if (bChiediConferma && !bSilent)
            {
                m_sbResMsg.Clear();
                m_sbResMsg.
                    Append(App.ThisApp.SelectedData.Operaio.OpeNome.ToHTMLColoredLabel(App.ThisApp.InfoTextColorName)).AppendHtmlLine().
                    Append(App.ThisApp.SelectedData.CommessaDaLav.Descrizione.ToHTMLColoredLabel(App.ThisApp.InfoTextColorName)).AppendHtmlLine().
                    Append(App.ThisApp.SelectedData.CommessaDaLav.GetCuboMTargaHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName)).AppendHtmlLine().
                    Append(App.ThisApp.SelectedData.AttOpe.GetAttOpeDescrHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName));

                if (IsIndustria40Enabled)
                {
                    m_sbResMsg.AppendHtmlLine().Append(App.ThisApp.SelectedData.RisorsaI40.GetRisorsaI40DescrHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName));
                }
                m_sbResMsg.AppendHtmlLine().AppendHtmlLine().Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_INILAV.ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName));
                MessageBoxResult res = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNo);
                m_sbResMsg.Clear();
                if (res == MessageBoxResult.No)
                {
                    return false;
                }
            }

            // Runs when the selected resource already has a registration in progress and a token
            // was passed. An expired token is invalidated. Otherwise the user chooses: Yes keeps
            // the token, No invalidates it first, Cancel returns false. InvalidaTokenI40 takes the
            // token by ref, so the token written below can differ from the one passed in.
            if (IsIndustria40Enabled && App.ThisApp.SelectedData.RisorsaI40.Identificativo != null)
            {
                if (UsSys.GetItemCount(RisorsaI40.GetExistsRegistrazione40InCorsoQuery(App.ThisApp.SelectedData.RisorsaI40.Identificativo), m_sbResMsg) > 0)
                {
                    if (!sTokenCorrenteRisorsaI40Sel.IsEmpty())
                    {
                        if (App.ThisApp.HandleData.TimeoutTokenI40(sTokenCorrenteRisorsaI40Sel))
                        {
                            App.ThisApp.HandleData.InvalidaTokenI40(ref sTokenCorrenteRisorsaI40Sel, App.ThisApp.CommesseInLav);
                        }
                        else
                        {
                            m_sbResMsg.Clear();
                            m_sbResMsg.AppendFormat(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_INILAV_MULTIPLA_X_I40.ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName),
                                                    App.ThisApp.SelectedData.RisorsaI40.GetRisorsaI40DescrHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName));
                            MessageBoxResult res = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNoCancel);
                            m_sbResMsg.Clear();
                            if (res == MessageBoxResult.Cancel)
                            {
                                return false;
                            }
                            if (res == MessageBoxResult.No)
                            {
                                App.ThisApp.HandleData.InvalidaTokenI40(ref sTokenCorrenteRisorsaI40Sel, App.ThisApp.CommesseInLav);
                            }
                        }
                    }
                }
            }

            bool bRes = true;

            // Clearing here drops any text the checks above left behind. Only the registration's
            // own messages decide what follows.
            m_sbResMsg.Clear();
            bRes = App.ThisApp.HandleData.RegistraTimbratura(App.ThisApp.IsModalitaOperativaTF5Stelle,
                                                             App.ThisApp.IsModalitaOperativaEsterna,
                                                             App.ThisApp.ExportToFileName,
                                                             App.ThisApp.m_TERMINALE.IdTerminale,
                                                             App.ThisApp.SelectedData.Operaio.OpeCod,
                                                             App.ThisApp.SelectedData.AttOpe.BadgeAttCod,
                                                             sIdentificativoRisorsaI40Sel,
                                                             sTokenCorrenteRisorsaI40Sel,
                                                             App.ThisApp.SelectedData.CommessaDaLav,
                                                             App.ThisApp.SelectedData.CommessaInLav,
                                                             CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE,
                                                             dtTimbraturaInizioLavoro,
                                                             bGetNewIdentity,
                                                             m_sbResMsg);
            if (bRes)
            {
                m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_INILAV_OK);
                // With the auto-end flag set, the job in work is ended without asking and with
                // list updates, and its operator, description and plate text are added to the
                // success message.
                if (m_bEseguiFineLavAutom && DoTimbraFineLavoro(DateTime.Now, true, true, false, false))
                {
                    m_sbResMsg.AppendLine().
                        Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_FINELAV_AUTOM).AppendLine().
                        Append(App.ThisApp.SelectedData.Operaio.OpeNome).AppendLine().
                        Append(App.ThisApp.SelectedData.CommessaInLav.Descrizione).AppendLine().
                        Append(App.ThisApp.SelectedData.CommessaInLav.CuboMTargaVerbose);
                }
                App.ThisApp.SelectedData.CommessaDaLav.TimbraturaInizioLav = dtTimbraturaInizioLavoro;
                // If the operator now has more than one work in progress, their concurrent punches
                // are updated, and bRes then reflects that update. The ONE_I40_PER_OPERATORE
                // behavior is passed to both the count and the update.
                if (App.ThisApp.HandleDb.GetCountLavorazioniInCorso(App.ThisApp.SelectedData.Operaio.OpeCod, App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.ONE_I40_PER_OPERATORE), m_sbResMsg) > 1)
                {
                    bRes = App.ThisApp.HandleDb.UpdateTimbratureContemporaneePerOperaio(App.ThisApp.SelectedData.Operaio.OpeCod, true, App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.ONE_I40_PER_OPERATORE), m_sbResMsg);

                    if (bGoBack)
                    {
                        // The concurrent-work note is added only when the show-message-box
                        // automatism is off.
                        if (!App.ThisApp.HandleData.AvvisiAutomatismi.IsEnabled(BehaviorIDs.AUTOMATISMO_MOSTRA_MSGBOX_INILAV_SE_LAV_IN_CORSO))
                        {
                            m_sbResMsg.AppendLine().Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_NOTA_LAV_CONTEMP);
                        }
                    }
                }
            }

            // bGoBack returns to the operator page whether or not the punch succeeded.
            if (bGoBack)
            {
                IsPageOperai = true;
            }

            if (!bSilent && m_sbResMsg.Length > 0)
            {
                System.Media.SystemSounds.Exclamation.Play();
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
            }

            return bRes;
        }

        /// <summary>
        /// Ends the work on App.ThisApp.SelectedData.CommessaInLav. bAutomaticamente skips the
        /// confirmation and the result boxes. bUpdateListBoxDataContext moves the job from the
        /// in-work list back to the to-do list; bSpostataInNextReparto or bTerminaLavori only
        /// remove it from the in-work list. A No answer writes nothing and returns true.
        /// </summary>
        private bool DoTimbraFineLavoro(DateTime dtTimbraturaFineLavoro, bool bAutomaticamente, bool bUpdateListBoxDataContext, bool bSpostataInNextReparto = false, bool bTerminaLavori = false)
        {
            bool res = true;

            if (!bAutomaticamente)
            {
                m_sbResMsg.Clear();
                DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            }


            if (!bAutomaticamente)
            {
                m_sbResMsg.
                    Append(App.ThisApp.SelectedData.Operaio.OpeNome.ToHTMLColoredLabel(App.ThisApp.InfoTextColorName)).AppendHtmlLine().
                    Append(App.ThisApp.SelectedData.CommessaInLav.Descrizione.ToHTMLColoredLabel(App.ThisApp.InfoTextColorName)).AppendHtmlLine().
                    Append(App.ThisApp.SelectedData.CommessaInLav.GetCuboMTargaHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName)).AppendHtmlLine().
                    AppendHtmlLine().
                    Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_FINELAV.ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName));
            }

            MessageBoxResult resMBox = MessageBoxResult.No;
            if (!bAutomaticamente)
            {
                resMBox = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNo);
                m_sbResMsg.Clear();
                DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            }

            if (resMBox == MessageBoxResult.Yes || bAutomaticamente)
            {
                // A paused job gets no end punch. Its pause cause is reset to a work start, the
                // lists are updated if requested, and true is returned without calling
                // RegistraFineLavoro.
                if (App.ThisApp.SelectedData.CommessaInLav.IsInPausaLavoro)
                {
                    App.ThisApp.HandleData.ResettaCausalePausaLavoroToInizioLavoro(App.ThisApp.IsModalitaOperativaEsterna, App.ThisApp.SelectedData.CommessaInLav, m_sbResMsg);
                    if (bUpdateListBoxDataContext)
                    {
                        App.ThisApp.CommesseInLav.Remove(App.ThisApp.SelectedData.CommessaInLav);
                        App.ThisApp.SelectedData.CommessaInLav.SetDefaultPropertyValuesDaLav(App.ThisApp.HandleData.TipologieLav);
                        if (!bSpostataInNextReparto && !bTerminaLavori)
                        {
                            App.ThisApp.CommesseDaLav.Add(App.ThisApp.SelectedData.CommessaInLav);
                        }
                    }
                    return res;
                }
                else
                {
                    res = App.ThisApp.HandleData.RegistraFineLavoro(dtTimbraturaFineLavoro,
                                                                  App.ThisApp.IsModalitaOperativaEsterna,
                                                                  App.ThisApp.ExportToFileName,
                                                                  App.ThisApp.m_TERMINALE.IdTerminale,
                                                                  App.ThisApp.SelectedData.Operaio.OpeCod,
                                                                  App.ThisApp.SelectedData.CommessaInLav,
                                                                  m_sbResMsg,
                                                                  CausaleTimbratura.CAUSALE_FINE_LAVORAZIONE);
                }

                if (res)
                {
                    if (bUpdateListBoxDataContext)
                    {
                        App.ThisApp.CommesseInLav.Remove(App.ThisApp.SelectedData.CommessaInLav);
                        App.ThisApp.SelectedData.CommessaInLav.SetDefaultPropertyValuesDaLav(App.ThisApp.HandleData.TipologieLav);
                        if (!bSpostataInNextReparto && !bTerminaLavori)
                        {
                            App.ThisApp.CommesseDaLav.Add(App.ThisApp.SelectedData.CommessaInLav);
                        }
                    }

                    if (!bAutomaticamente)
                    {
                        if (m_sbResMsg.Length > 0)
                        {
                            OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                        }
                        else
                        {
                            System.Media.SystemSounds.Exclamation.Play();
                            m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_FINELAV_OK);
                            OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                        }

                        // After a manual end, four conditions must hold: Industria40 is on, the
                        // job has a token, exactly one resource holds that registration, and no
                        // punches are still running on it. The user is then asked whether to close
                        // the session. Yes invalidates the token and stores the new value back on
                        // the job.
                        if (IsIndustria40Enabled &&
                            !App.ThisApp.SelectedData.CommessaInLav.Log40Token.IsEmpty() &&
                            UsSys.GetItemCount(RisorsaI40.GetCountRisorsaConRegistrazione40Query(App.ThisApp.SelectedData.CommessaInLav.Log40Token), m_sbResMsg) == 1 &&
                            Oltre.GetItemCount(HandleData.GetCountTimbratureInCorsoPerRegistrazione40Query(App.ThisApp.SelectedData.CommessaInLav.Log40Token), m_sbResMsg) == 0)
                        {
                            m_sbResMsg.Clear().AppendFormat(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_FINE_I40_SESSION, App.ThisApp.SelectedData.CommessaInLav.Ris40Descr);
                            resMBox = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNo);
                            if (resMBox == MessageBoxResult.Yes)
                            {
                                string token = App.ThisApp.SelectedData.CommessaInLav.Log40Token;
                                App.ThisApp.HandleData.InvalidaTokenI40(ref token, App.ThisApp.CommesseInLav);
                                App.ThisApp.SelectedData.CommessaInLav.Log40Token = token;
                            }
                        }
                    }
                }
                else
                {
                    // On failure the collected messages are shown and the window returns to the
                    // operator page.
                    if (m_sbResMsg.Length > 0)
                    {
                        OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                    }
                    IsPageOperai = true;
                }
            }


            return res;
        }

        /// <summary>
        /// Ends the running punch with the pause cause instead of the end cause and marks the job
        /// as paused in memory. The job is not moved between lists here; DoRipresaLavoro resumes it
        /// later. On failure the window returns to the operator page.
        /// </summary>
        private bool DoPausaLavoro(Commessa COMMESSA_SEL)
        {
            bool res = App.ThisApp.HandleData.RegistraFineLavoro(DateTime.Now,
                                                                 App.ThisApp.IsModalitaOperativaEsterna,
                                                                 App.ThisApp.ExportToFileName,
                                                                 App.ThisApp.m_TERMINALE.IdTerminale,
                                                                 App.ThisApp.SelectedData.Operaio.OpeCod,
                                                                 COMMESSA_SEL,
                                                                 m_sbResMsg,
                                                                 CausaleTimbratura.CAUSALE_PAUSA_LAVORO);
            if (res)
            {
                m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_PAUSALAV_OK);
                COMMESSA_SEL.OreBadgeCausale = CausaleTimbratura.CAUSALE_PAUSA_LAVORO;
                COMMESSA_SEL.TimbraturaInizioLav = COMMESSA_SEL.TimbraturaInizioLav;
            }
            else
            {
                IsPageOperai = true;
            }

            if (m_sbResMsg.Length > 0)
            {
                System.Media.SystemSounds.Exclamation.Play();
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
            }

            return res;
        }

        /// <summary>
        /// Resuming runs two steps. The pause cause is reset to a work start, then, only if that
        /// succeeded, a new start is written with the job's own activity, machine resource and
        /// token, asking for a new identity.
        /// </summary>
        private bool DoRipresaLavoro(Commessa COMMESSA_SEL)
        {
            bool res = true;

            #region 1° step

            m_sbResMsg.Clear();
            res = App.ThisApp.HandleData.ResettaCausalePausaLavoroToInizioLavoro(App.ThisApp.IsModalitaOperativaEsterna, COMMESSA_SEL, m_sbResMsg);

            #endregion

            #region 2° step

            DateTime dtTimbraturaInizioLavoro = DateTime.Now;
            res = res && App.ThisApp.HandleData.RegistraTimbratura(App.ThisApp.IsModalitaOperativaTF5Stelle,
                                                            App.ThisApp.IsModalitaOperativaEsterna,
                                                            App.ThisApp.ExportToFileName,
                                                            App.ThisApp.m_TERMINALE.IdTerminale,
                                                            App.ThisApp.SelectedData.Operaio.OpeCod,
                                                            COMMESSA_SEL.OreBadgeAttCod,
                                                            COMMESSA_SEL.Ris40Id,
                                                            COMMESSA_SEL.Log40Token,
                                                            COMMESSA_SEL,
                                                            COMMESSA_SEL,
                                                            CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE,
                                                            dtTimbraturaInizioLavoro,
                                                            true,
                                                            m_sbResMsg);
            if (res)
            {
                m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_RIPRESALAV_OK).AppendLine();
                // As after a normal start: when the operator has more than one work in progress,
                // their concurrent punches are updated, and res reflects that update.
                if (App.ThisApp.HandleDb.GetCountLavorazioniInCorso(App.ThisApp.SelectedData.Operaio.OpeCod, App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.ONE_I40_PER_OPERATORE), m_sbResMsg) > 1)
                {
                    res = App.ThisApp.HandleDb.UpdateTimbratureContemporaneePerOperaio(App.ThisApp.SelectedData.Operaio.OpeCod, true, App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.ONE_I40_PER_OPERATORE), m_sbResMsg);
                }
                // The job object takes the start cause and the new start time, so later checks on
                // it see running work.
                COMMESSA_SEL.OreBadgeCausale = CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE;
                COMMESSA_SEL.TimbraturaInizioLav = dtTimbraturaInizioLavoro;
            }

            #endregion

            if (m_sbResMsg.Length > 0)
            {
                System.Media.SystemSounds.Exclamation.Play();
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
            }

            return res;
        }

        /// <summary>
        /// Shows the photo gallery for a job, and opens a new gallery for as long as the closed one
        /// sets LiveAgain. Errors are logged and reported after each round. Returns the
        /// DialogResult of the last gallery, which is null when it closed without one.
        /// OnCmdBtnClick saves the photos on true and cleans up on false.
        /// </summary>
        private bool? ShowFotografie(Commessa COMMESSA_SEL)
        {
            bool? res = true;
            bool bLiveAgainFotoGalleryWnd = false;
            while (true)
            {
                FotoGalleryWnd fgw = new FotoGalleryWnd(App.ThisApp.HandleData, COMMESSA_SEL, Terminale.ScalingFactor);
                try
                {
                    // A gallery that failed while initializing is not shown, but it still goes
                    // through the finally block, so its messages are reported.
                    if (!fgw.HasErrorsOnInit)
                    {
                        fgw.Owner = this;
                        Blur();
                        fgw.ShowDialog();
                    }
                }
                catch (TargetInvocationException exTargetInvocation)
                {
                    ExceptionsLogManager.WriteLog(exTargetInvocation);
                    m_sbResMsg.Clear().Append(exTargetInvocation.Message);
                }
                catch (OutOfMemoryException exOutOfMemory)
                {
                    ExceptionsLogManager.WriteLog(exOutOfMemory);
                    m_sbResMsg.Clear().Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_OUTOFMEMORY_EXCEPTION);
                }
                catch (Exception ex)
                {
                    ExceptionsLogManager.WriteLog(ex);
                    fgw.ResultMessage.Append(ex.Message);
                }
                finally
                {
                    // The finally block closes a gallery left without a result, runs UnBlur (which
                    // also switches to the Lavorazioni page) and restores the arrow cursor. It
                    // then shows the gallery's messages together with any error text.
                    if (!fgw.DialogResult.HasValue)
                    {
                        fgw.Close();
                    }
                    UnBlur();
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;

                    bLiveAgainFotoGalleryWnd = fgw.LiveAgain;

                    if (fgw.HasMessages)
                    {
                        m_sbResMsg.AppendLine().Append(fgw.Messages);
                    }

                    if (m_sbResMsg.Length > 0)
                    {
                        OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                        m_sbResMsg.Clear();
                    }
                }

                res = fgw.DialogResult;
                if (!bLiveAgainFotoGalleryWnd)
                {
                    break;
                }
            }

            return res;
        }

        #region Scheda Lavori

        /// <summary>
        /// Opens the work sheet editor for a job, under a lock. The sheet is editable only when the
        /// EDIT_SCHEDA_LAVORI behavior allows it and the lock was not refused. After an OK close,
        /// changes are saved and, if the operator asked for it, a work start follows. Unlock runs
        /// at the end whatever the dialog result.
        /// </summary>
        private void ElabSchedaLavori(Commessa COMMESSA_SEL)
        {
            bool bCommessaEditable = App.ThisApp.HandleData.UIControlsState.IsEnabled(BehaviorIDs.EDIT_SCHEDA_LAVORI);
            StringBuilder sbResMsg = new StringBuilder();
            BLL.Instance.Lock(COMMESSA_SEL, true, true, false, sbResMsg);

            // The lock-holder notice appears only when the sheet would have been editable. Either
            // lock problem makes the sheet read-only.
            if ((COMMESSA_SEL.IsLockedPraticaByAnotherUser || COMMESSA_SEL.IsLockedVeicoloByAnotherUser) && bCommessaEditable)
            {
                OurMessageBox(sbResMsg.ToString().ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName) + COMMESSA_SEL.LockInfos.GetLockInfoHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName), MessageBoxButton.OK);
                bCommessaEditable = false;
            }
            else if (COMMESSA_SEL.IsLockFailed)
            {
                OurMessageBox(sbResMsg.ToString(), MessageBoxButton.OK);
                bCommessaEditable = false;
            }

            sbResMsg.Clear();
            if (App.ThisApp.HandleData.LoadVociSchedaLavori(COMMESSA_SEL, false, sbResMsg))
            {
                SchedaLavoriWnd slw = new SchedaLavoriWnd(App.ThisApp.HandleData, COMMESSA_SEL, bCommessaEditable, Terminale.ScalingFactor, Terminale.VisualizzaPrezziAbilitato, false, true);
                slw.Owner = this;
                Blur();
                slw.ShowDialog();
                UnBlur();

                if (slw.GetResMsg().Length > 0)
                {
                    OurMessageBox(slw.GetResMsg().ToString(), MessageBoxButton.OK);
                }
                if (slw.DialogResult.HasValue)
                {
                    if (slw.DialogResult.Value)
                    {
                        DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
                        bool bOKToDeleteVoci = false;
                        // Deleted lines are removed only after a Yes. Saving happens when deletion
                        // was confirmed or anything else changed. Example: lines deleted, No
                        // answered and nothing else changed → nothing is saved and the deletions
                        // are not written.
                        if (slw.Commessa.SchedaLavori.VociSchedaLavori.HasVociDeleted())
                        {
                            bOKToDeleteVoci = (OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_DEL_VOCI, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
                        }

                        if (bOKToDeleteVoci || slw.Commessa.SchedaLavori.IsModified || slw.Commessa.SchedaLavori.VociSchedaLavori.HasVociNewOrModified() || slw.Commessa.Veicolo.IsModified)
                        {
                            slw.Commessa.SchedaLavori.IsModified = false;
                            bool bResSaveVociSchedaLavori = true;
                            if (slw.Commessa.Veicolo.IsModified)
                            {
                                bResSaveVociSchedaLavori = App.ThisApp.HandleData.UpdateVeicolo(slw.Commessa.Veicolo, sbResMsg);
                            }
                            // &= evaluates its right side even after a failure, so each save step
                            // still runs when an earlier one failed.
                            bResSaveVociSchedaLavori &= App.ThisApp.HandleData.SaveVociSchedaLavori(slw.Commessa, bOKToDeleteVoci, sbResMsg);
                            bResSaveVociSchedaLavori &= App.ThisApp.HandleData.UpdateStatoRicalcoloSchedaLavori(slw.Commessa, sbResMsg);
                            // A failed save that produced no text of its own gets a generic
                            // failure message, so the user still sees a message.
                            if (!bResSaveVociSchedaLavori && sbResMsg.Length == 0)
                            {
                                sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_MEM_FAILED);
                            }
                        }

                        // A start requested from the editor goes through the same preparation as
                        // tapping the job in the to-do list.
                        if (slw.OperatoreTimbraAncheInizioLavoro)
                        {
                            m_sbResMsg.Clear();
                            DoPreElabInizioLavoro(COMMESSA_SEL);
                        }
                    }
                }
            }
            if (sbResMsg.Length > 0)
            {
                OurMessageBox(sbResMsg.ToString(), MessageBoxButton.OK);
            }

            BLL.Instance.Unlock(COMMESSA_SEL);
        }

        #endregion

        /// <summary>
        /// Shows the spare-parts order window only when PreLoadData succeeds. Afterwards, for jobs
        /// with a work order code, it reads the order state back from the database and stores it on
        /// the job as StatiRicevimentoOrdineRicambi.
        /// </summary>
        private void ElabOrdineRicambi(Commessa COMMESSA_SEL)
        {
            StringBuilder sbResMsg = new StringBuilder();
            OrdineRicambiWindow orw = new OrdineRicambiWindow(App.ThisApp.HandleData, COMMESSA_SEL, Terminale.ScalingFactor, Terminale.VisualizzaPrezziAbilitato);
            orw.Owner = this;
            Blur();
            if (orw.PreLoadData())
            {
                orw.ShowDialog();
            }
            UnBlur();

            if (orw.ResultMessage.Length > 0)
            {
                OurMessageBox(orw.ResultMessage.ToString(), MessageBoxButton.OK);
            }

            int iStato;
            if (!COMMESSA_SEL.PraCod.IsEmpty() && App.ThisApp.HandleDb.SetStatoOrdineRicambi(COMMESSA_SEL.PraCod, out iStato, sbResMsg))
            {
                COMMESSA_SEL.StatoOrdineRicambi = (StatiRicevimentoOrdineRicambi)iStato;
            }
            if (sbResMsg.Length > 0)
            {
                OurMessageBox(sbResMsg.ToString(), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Prepares the window for a modal dialog. It stops the inactivity timer and the analog
        /// clock, then blurs LAYOUT_ROOT by raising the radius of the shared effect attached at
        /// startup to 75.
        /// </summary>
        public void Blur()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.STOP_TIMERS);
            OURCONTROL_ANALOGCLOCK.TimerStop();
            m_blurEffect.KernelType = KernelType.Gaussian;
            m_blurEffect.RenderingBias = RenderingBias.Performance;
            m_blurEffect.Radius = 75;
        }

        /// <summary>
        /// Undoes Blur and restarts the inactivity timer, then always switches to the Lavorazioni
        /// page, which reloads it. Callers that need another page, such as ChiediPIN, set it after
        /// this call.
        /// </summary>
        public void UnBlur()
        {
            m_blurEffect.Radius = 0;
            OURCONTROL_ANALOGCLOCK.TimerStart();
            DoTimerOpAction(WindowsUtility.TimerOpActions.START_LONG_HIDING_TIMER);
            IsPageLavorazioni = true;
        }

        /// <summary>
        /// bPINOk is true only for a true DialogResult, so closing the PIN window any other way
        /// counts as a wrong PIN. The page is set back to Operai after UnBlur moved it to
        /// Lavorazioni.
        /// </summary>
        public void ChiediPIN(string sOpePIN, out bool bPINOk)
        {
            bPINOk = false;

            PINWnd pinWnd = new PINWnd(Terminale.ScalingFactor, sOpePIN);
            pinWnd.Owner = this;
            Blur();
            pinWnd.ShowDialog();
            bool? res = pinWnd.DialogResult;
            bPINOk = res == true;
            UnBlur();
            IsPageOperai = true;
        }

        /// <summary>
        /// Shows the in-window message box and returns its result. Empty text shows nothing and
        /// returns None, so a Yes/No question with empty text always counts as not Yes.
        /// </summary>
        public MessageBoxResult OurMessageBox(string strTesto, MessageBoxButton btnBottoniDaUsare)
        {
            if (strTesto.IsEmpty())
            {
                return MessageBoxResult.None;
            }
            else
            {
                return OURMESSAGEBOX.Show(strTesto, btnBottoniDaUsare);
            }
        }

        /// <summary>
        /// With bWait true, it shows the text as a wait box, sets the wait cursor and lets the UI
        /// repaint before the caller's long work, then returns None. With bWait false, it hides the
        /// box, clears the cursor override and returns Cancel.
        /// </summary>
        public MessageBoxResult OurWaitMessageBox(string strTesto, bool bWait)
        {
            if (!bWait)
            {
                OURMESSAGEBOX.Hide();
                System.Windows.Input.Mouse.OverrideCursor = null;

                return MessageBoxResult.Cancel;
            }
            else
            {
                MessageBoxButton mbb = (MessageBoxButton)(-1);
                OurMessageBox(strTesto, mbb);
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                WindowsUtility.AllowUIToUpdate();
            }

            return MessageBoxResult.None;
        }

        #endregion

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            App.ThisApp.CloseFakeWindow();
            // The message box needs its layout container before any OurMessageBox call below.
            OURMESSAGEBOX.SetMainLayoutContainer(MAIN_LAYOUT_CONTAINER);

            bool bRes = App.ThisApp.OperazioniPreliminariSuOltreDB(m_sbResMsg);

            // A missing file during the protection step is only logged. CheckAndStartTimerProt
            // still decides whether the application may run.
            try
            {
                App.ThisApp.DoProt(m_sbResMsg, true);
            }
            catch (FileNotFoundException exFNF)
            {
                ExceptionsLogManager.WriteLog(exFNF);
            }

            if (CheckAndStartTimerProt())
            {
                return;
            }

            if (App.ThisApp.IsModalitaOperativaEsterna)
            {
                // External mode imports data only if no message has been collected so far. In that
                // case bRes becomes the import result.
                if (m_sbResMsg.Length == 0)
                {
                    bRes = App.ThisApp.HandleData.LoadExternData(App.ThisApp.ImportFromFileName, m_sbResMsg);
                }
            }

            if (bRes && App.ThisApp.IsModalitaOperativaTF5Stelle)
            {
                bRes = App.ThisApp.HandleData.LoadReparti(Terminale, m_sbResMsg);
                // &= still loads the work types when loading the departments failed.
                bRes &= App.ThisApp.HandleData.LoadTipologieLav(m_sbResMsg);
            }

            if (m_sbResMsg.Length > 0)
            {
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }

            if (!bRes)
            {
                this.Close();
                return;
            }
            
            App.ThisApp.SendClientInformations();
            
            AssociazioniSuTerminaleAbilitate = Terminale.AssociazioniTermOpeManAbilitate;
            AltriTerminali = App.ThisApp.HandleData.Terminali;
            // The move-to-other-terminal option stays on only when other terminals exist.
            if (Terminale.SpostaLavSuAltroTermAbilitato)
            {
                Terminale.SpostaLavSuAltroTermAbilitato = AltriTerminali.Count > 0;
            }
            GestiscePiuDiUnReparto = App.ThisApp.HandleData.Reparti.HasMoreThanOneItem;

            StringBuilder sbCopyright = new StringBuilder();
            sbCopyright.Append(App.ThisApp.AssemblyProduct).Append(" V.").Append(App.ThisApp.AssemblyVersion.ToString()).Append(" - ").Append(App.ThisApp.AssemblyCopyright);

            Copyright = sbCopyright.ToString();
            string pathtologo = string.Empty;

            if (BLL.Instance.ExistsLogo(ref pathtologo))
            {
                try
                {
                    IMG_USRLOGO.Source = ImageManager.CreateBitmapSource(pathtologo, 0, false, false);
                }
                catch (ImageManagerException exIM)
                {
                    IMG_USRLOGO.Source = null;
                    OurMessageBox(exIM.UserMessage, MessageBoxButton.OK);
                }
                // ExistsUserLogo is true only when the image loaded. A load error shows its user
                // message and leaves the logo hidden.
                ExistsUserLogo = IMG_USRLOGO.Source != null;
            }

            Descrizione = Terminale.DescrizioneTerminaleVerbose;
            if (App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffPerReparto)
            {
                Descrizione += " - ";
                Descrizione += App.ThisApp.HandleData.Reparti.RepartoGestitoDalTouchFlow.DescrizioneVerbose;
            }

            m_bBtnLoadAllOpe = false;
            BtnLoadAllDefaultState(false);
            App.ThisApp.HandleData.LoadNotePredefiniteCons();
            AssignDataToLbOperai(m_bBtnLoadAllOpe);

            // The effect is attached once with radius 0, so Blur and UnBlur only change its
            // radius.
            m_blurEffect.Radius = 0;
            LAYOUT_ROOT.Effect = m_blurEffect;

            OURMESSAGEBOX.TimerOperazioniAbilitato = Terminale.TimerOperazioniAbilitato;

            if (m_sbResMsg.Length > 0)
            {
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }
        }

        #region Ctrl + MouseWheel per scalare l'app Touch Flow
        /// <summary>
        /// Ctrl plus the mouse wheel zooms the terminal. Each notch up adds 0.025 to the scaling
        /// factor and each notch down subtracts 0.025. Example: 1.0 becomes 1.05 after two notches
        /// up.
        /// </summary>
        protected override void
        OnPreviewMouseWheel(MouseWheelEventArgs args)
        {
            base.OnPreviewMouseWheel(args);
            if ((Keyboard.IsKeyDown(Key.LeftCtrl)) ||
                Keyboard.IsKeyDown(Key.RightCtrl))
            {
                Terminale.ScalingFactor +=
                    (args.Delta > 0) ? +0.025 : -0.025;
            }
        }

        /// <summary>
        /// Ctrl plus a middle click resets the scaling factor to 1.0.
        /// </summary>
        protected override void
        OnPreviewMouseDown(MouseButtonEventArgs args)
        {
            base.OnPreviewMouseDown(args);
            if ((Keyboard.IsKeyDown(Key.LeftCtrl)) ||
                Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (args.MiddleButton == MouseButtonState.Pressed)
                {
                    Terminale.ScalingFactor = 1.0;
                }
            }
        }
        #endregion

        private void BTN_INDIETRO_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoPageBack();
        }

        /// <summary>
        /// Steps back one page by subtracting one from the byte value, then skips pages that do not
        /// apply. Example: from DurataLavoro (6) it goes to RisorseI40 (5), and without Industria40
        /// on to Mansioni (4). From Lavorazioni (3) it goes to EntrataUscita (2), and outside
        /// TimeMachine mode on to Operai (1). Each step assigns PaginaSel, so the setup of every
        /// intermediate page runs too.
        /// </summary>
        private void DoPageBack()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            m_bBtnIndietroEvent = true;

            Pagina p = PaginaSel;
            PaginaSel = (Pagina)((byte)p - 1);

            if (!IsIndustria40Enabled && IsPageRisorseI40)
            {
                p = PaginaSel;
                PaginaSel = (Pagina)((byte)p - 1);
            }

            if (!App.ThisApp.IsModalitaOperativaTF5TimeMachine && IsPageEntrataUscita)
            {
                p = PaginaSel;
                PaginaSel = (Pagina)((byte)p - 1);
            }
        }

        private void BTN_NUOVO_LAV_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoNuovoLavoro();
        }

        /// <summary>
        /// Not available in external mode. Otherwise it opens the new-job window. After an OK
        /// close, the user either opens the work sheet for the new job or, if the window was closed
        /// with its start button, goes straight to the start preparation.
        /// </summary>
        private void DoNuovoLavoro()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            if (App.ThisApp.IsModalitaOperativaEsterna)
            {
                OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_NEWLAV_DISABLED, MessageBoxButton.OK);
            }
            else
            {
                LavorazioneWnd lavWnd = new LavorazioneWnd(Terminale.ScalingFactor);
                if (!lavWnd.HasErrorsOnInit)
                {
                    lavWnd.Owner = this;
                    Blur();
                    lavWnd.ShowDialog();
                    UnBlur();
                }

                if (lavWnd.HasMessages)
                {
                    OurMessageBox(lavWnd.Messages, MessageBoxButton.OK);
                }

                if (lavWnd.DialogResult.HasValue)
                {
                    if (lavWnd.DialogResult.Value)
                    {
                        if (OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_INSERT_SCHEDALAV, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            ElabSchedaLavori(lavWnd.NuovaLavorazione);
                        }
                        else
                        {
                            if (lavWnd.IsOkTimbraInizioClick)
                            {
                                DoPreElabInizioLavoro(lavWnd.NuovaLavorazione);
                            }
                        }
                    }
                }
            }
        }

        private void BTN_ANNULLA_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            IsPageOperai = true;
        }

        private void BTN_USCITA_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoTimbraturaUscita();
        }

        /// <summary>
        /// Records an exit punch after a confirmation. If the operator has a running or paused work
        /// start, they may first end every job in work automatically; when all of them end, the
        /// in-work list is cleared. The exit is written only when m_sbResMsg is empty at that
        /// point, so a failed end blocks it, while declining to close the jobs does not.
        /// </summary>
        private void DoTimbraturaUscita()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            m_sbResMsg.Clear();

            StringBuilder sbMsg = new StringBuilder();
            sbMsg.Append(App.ThisApp.SelectedData.Operaio.OpeNome).AppendLine();
            if (App.ThisApp.SelectedData.Operaio.ExistsEntrataSenzaUscita)
            {
                sbMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_USCITA);
            }
            else
            {
                sbMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_NO_TIMB_ENT);
            }

            MessageBoxResult resMBox = OurMessageBox(sbMsg.ToString(), MessageBoxButton.YesNo);
            if (resMBox == MessageBoxResult.Yes)
            {
                bool promptResultToFinish = false;

                // Both checks pass the year and number of App.ThisApp.SelectedData.CommessaDaLav.
                // A match in either one leads to the question about closing work.
                if (App.ThisApp.HandleData.ExistsTimbratura(CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE, true, false, true, false, App.ThisApp.IsModalitaOperativaEsterna, App.ThisApp.SelectedData.Operaio.OpeCod,
                                                            App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocAnno, App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocNumero, m_sbResMsg) ||
                    App.ThisApp.HandleData.ExistsTimbratura(CausaleTimbratura.CAUSALE_PAUSA_LAVORO, true, false, true, false, App.ThisApp.IsModalitaOperativaEsterna, App.ThisApp.SelectedData.Operaio.OpeCod,
                                                            App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocAnno, App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocNumero, m_sbResMsg))
                {
                    promptResultToFinish = (OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CHIUDERE_INILAV_USCITA, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
                }

                if (promptResultToFinish)
                {
                    bool bDoTimbraFineLavorazioneOk = true;
                    // List updates are off here. With them on, DoTimbraFineLavoro would remove the
                    // job from CommesseInLav while foreach is enumerating it. The list is cleared
                    // in one step afterwards instead.
                    foreach (Commessa cInLav in App.ThisApp.CommesseInLav)
                    {
                        App.ThisApp.SelectedData.CommessaInLav = cInLav;
                        bDoTimbraFineLavorazioneOk &= DoTimbraFineLavoro(DateTime.Now, true, false);
                    }
                    if (bDoTimbraFineLavorazioneOk)
                    {
                        App.ThisApp.CommesseInLav.Clear();
                        OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_WRITE_FINELAVORI_OK, MessageBoxButton.OK);
                        // Messages left by the ends are shown and cleared here, so the exit below
                        // can still be written.
                        if (m_sbResMsg.Length > 0)
                        {
                            OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                            m_sbResMsg.Clear();
                        }
                    }
                }
            }

            if (resMBox == MessageBoxResult.Yes && m_sbResMsg.Length == 0)
            {
                if (App.ThisApp.HandleData.RegistraTimbratura(App.ThisApp.IsModalitaOperativaTF5Stelle,
                                                              App.ThisApp.IsModalitaOperativaEsterna,
                                                              App.ThisApp.ExportToFileName,
                                                              App.ThisApp.m_TERMINALE.IdTerminale,
                                                              App.ThisApp.SelectedData.Operaio.OpeCod,
                                                              App.ThisApp.SelectedData.AttOpe.BadgeAttCod,
                                                              null,
                                                              null,
                                                              App.ThisApp.SelectedData.CommessaDaLav,
                                                              App.ThisApp.SelectedData.CommessaInLav,
                                                              CausaleTimbratura.CAUSALE_USCITA,
                                                              DateTime.Now,
                                                              false,
                                                              m_sbResMsg))
                {
                    IsPageOperai = true;
                    System.Media.SystemSounds.Exclamation.Play();
                    OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_USCITA_OK, MessageBoxButton.OK);
                }
            }

            if (m_sbResMsg.Length > 0)
            {
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }
        }

        private void BTN_ENTRATA_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoTimbraturaEntrata();
        }

        /// <summary>
        /// Refreshes the operator's open entry first, and asks nothing if that read fails. An
        /// existing entry appears in the question with its time in HH:mm, for example 08:15. Yes
        /// writes a new entry punch at the current time, stores it on the operator and returns to
        /// the operator page.
        /// </summary>
        private void DoTimbraturaEntrata()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            StringBuilder sbMsg = new StringBuilder();
            sbMsg.Append(App.ThisApp.SelectedData.Operaio.OpeNome).AppendLine();

            m_sbResMsg.Clear();
            if (App.ThisApp.HandleData.GetDataEntrataSenzaUscita(App.ThisApp.SelectedData.Operaio, App.ThisApp.IsModalitaOperativaEsterna, m_sbResMsg))
            {
                if (App.ThisApp.SelectedData.Operaio.ExistsEntrataSenzaUscita)
                {
                    sbMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_ENTRATA_GIAEXIST).
                        Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM1, App.ThisApp.SelectedData.Operaio.TimbraturaEntrata.ToString("HH:mm"));
                }
                else
                {
                    sbMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_ENTRATA);
                }

                MessageBoxResult resMBox = OurMessageBox(sbMsg.ToString(), MessageBoxButton.YesNo);
                if (resMBox == MessageBoxResult.Yes)
                {
                    DateTime dtEntrata = DateTime.Now;
                    if (App.ThisApp.HandleData.RegistraTimbratura(App.ThisApp.IsModalitaOperativaTF5Stelle,
                                                                  App.ThisApp.IsModalitaOperativaEsterna,
                                                                  App.ThisApp.ExportToFileName,
                                                                  App.ThisApp.m_TERMINALE.IdTerminale,
                                                                  App.ThisApp.SelectedData.Operaio.OpeCod,
                                                                  App.ThisApp.SelectedData.AttOpe.BadgeAttCod,
                                                                  null,
                                                                  null,
                                                                  App.ThisApp.SelectedData.CommessaDaLav,
                                                                  App.ThisApp.SelectedData.CommessaInLav,
                                                                  CausaleTimbratura.CAUSALE_ENTRATA,
                                                                  dtEntrata,
                                                                  false,
                                                                  m_sbResMsg))
                    {
                        App.ThisApp.SelectedData.Operaio.ExistsEntrataSenzaUscita = true;
                        App.ThisApp.SelectedData.Operaio.TimbraturaEntrata = dtEntrata;
                        sbMsg.Clear();
                        sbMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_ENTRATA_OK);
                        IsPageOperai = true;
                        System.Media.SystemSounds.Exclamation.Play();
                        OurMessageBox(sbMsg.ToString(), MessageBoxButton.OK);
                    }
                }
            }

            if (m_sbResMsg.Length > 0)
            {
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }


        }

        /// <summary>
        /// Handles a tap on an operator. After the protection counter and an optional PIN, it
        /// resets the shared selection and loads the operator's open entry, jobs in work,
        /// automatisms, activities and jobs to do. It then opens the job page, or the entry/exit
        /// page in TimeMachine mode. A failed load leaves the window where it is and shows the
        /// collected messages.
        /// </summary>
        private void LB_OPERAI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The type test also returns when the selection was just cleared, which ends the
                // nested call raised by UnselectAll. An ArgumentOutOfRangeException while reading
                // SelectedItem is treated the same way.
                if (!(LB_OPERAI.SelectedItem is Operaio2))
                {
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            // On the tenth counted selection, DoProt runs again. If the application may no longer
            // run, the protection timer starts. This handler still finishes, and the tick about
            // 100 ms later shuts the application down.
            m_iCounterTransazioni++;
            if (m_iCounterTransazioni == LIMITE_TRANSAZIONI_PER_DOPROT)
            {
                m_iCounterTransazioni = 0;
                m_sbResMsg.Clear();
                App.ThisApp.DoProt(m_sbResMsg, true);
                CheckAndStartTimerProt();
            }

            Operaio2 ope = (Operaio2)LB_OPERAI.SelectedItem;

            // An operator with a PIN must enter it first. ChiediPIN ends on the Operai page, which
            // reloads the operator list, and a wrong PIN returns here with nothing else changed.
            if (!ope.PIN.IsEmpty())
            {
                bool bPINOk = false;
                ChiediPIN(ope.PIN, out bPINOk);

                if (!bPINOk)
                {
                    return;
                }
            }

            App.ThisApp.SelectedData.Init();
            App.ThisApp.SelectedData.Operaio = ope;
            LB_OPERAI.UnselectAll();
            m_sbResMsg.Clear();
            App.ThisApp.HandleData.GetDataEntrataSenzaUscita(ope, App.ThisApp.IsModalitaOperativaEsterna, m_sbResMsg);
            OperaioSel = ope;
            // Forgotten pause punches are reset at most once per calendar day: when they were
            // never reset, or when the day of the month of the last reset differs from today's.
            // Example: last reset on the 3rd, today the 4th → the reset runs.
            if (App.ThisApp.HandleData.m_dLastResetTimeTimbratureDimenticateInPausaLavoro == DateTime.MinValue ||
                App.ThisApp.HandleData.m_dLastResetTimeTimbratureDimenticateInPausaLavoro.Day != DateTime.Now.Day)
            {
                App.ThisApp.HandleData.ResettaTimbratureDimenticateInPausaLavoro(App.ThisApp.IsModalitaOperativaEsterna, m_sbResMsg);
            }

            bool res = true;
            // In duration mode the in-work list is not reloaded, since durations are written as a
            // finished start/end pair by the duration OK button.
            if (!Terminale.IsDurataLavoroAbilitata)
            {
                res = App.ThisApp.LoadCommesseInLav();
            }
            // &= still loads the automatisms when loading the in-work list failed.
            res &= App.ThisApp.HandleData.LoadAvvisiAutomatismi(m_sbResMsg);
            
            if (res)
            {
                AttivitaOperai = GetAttivitaOperai(false);
                LB_COMMESSE_IN_LAVORAZIONE.DataContext = App.ThisApp.CommesseInLav;
                res = AssignDataToLbCommesseDaLav(m_bBtnLoadAllLav);
            }

            if (res)
            {
                IsPageLavorazioni = true;
                // In TimeMachine mode both page setups run in turn, first Lavorazioni and then
                // EntrataUscita.
                if (App.ThisApp.IsModalitaOperativaTF5TimeMachine)
                {
                    IsPageEntrataUscita = true;
                }
                DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            }


            if (m_sbResMsg.Length > 0)
            {
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }
        }

        /// <summary>
        /// Inactivity tick: it stops the timer and returns to the operator page. DoTimerOpAction
        /// does not start the timer again while that page is shown.
        /// </summary>
        private void OnTimerOperazioniTick(object sender, EventArgs e)
        {
            if (sender is DispatcherTimer)
            {
                DispatcherTimer timer = sender as DispatcherTimer;
                timer.Stop();
            }

            IsPageOperai = true;
        }

        /// <summary>
        /// Protection tick: it shows the protection message, stops the timer and shuts the
        /// application down with EXIT_CODE_INITCOMPILE_ERROR.
        /// </summary>
        private void OnTimerProtezioneTick(object sender, EventArgs e)
        {
            if (sender is DispatcherTimer)
            {
                App.ThisApp.DisplayProtMessage();
                DispatcherTimer timer = sender as DispatcherTimer;
                timer.Stop();
                Application.Current.Shutdown((int)App.EAppExitCode.EXIT_CODE_INITCOMPILE_ERROR);
            }
        }

        #region LB_COMMESSE_DA_LAVORARE

        /// <summary>
        /// Handles a tap on a job to do: it restarts the inactivity timer and hands the job to
        /// DoPreElabInizioLavoro, which clears this list's selection.
        /// </summary>
        private void LB_COMMESSE_DA_LAVORARE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            try
            {
                if (!(LB_COMMESSE_DA_LAVORARE.SelectedItem is Commessa))
                {
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            m_sbResMsg.Clear();
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            DoPreElabInizioLavoro(LB_COMMESSE_DA_LAVORARE.SelectedItem as Commessa);
        }

        #endregion

        #region LB_COMMESSE_IN_LAVORAZIONE

        /// <summary>
        /// Handles a tap on a job in work. The job becomes the one to end, the selection is cleared
        /// so it can be tapped again, and the end runs with a confirmation and with list updates.
        /// </summary>
        private void LB_COMMESSE_IN_LAVORAZIONE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            try
            {
                if (!(LB_COMMESSE_IN_LAVORAZIONE.SelectedItem is Commessa))
                {
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            App.ThisApp.SelectedData.CommessaInLav = LB_COMMESSE_IN_LAVORAZIONE.SelectedItem as Commessa;
            LB_COMMESSE_IN_LAVORAZIONE.UnselectAll();

            DoTimbraFineLavoro(DateTime.Now, false, true);
            m_sbResMsg.Clear();
        }

        #endregion

        #region SubStyleLB_COMMESSE_DA_LAVORARE

        /// <summary>
        /// Moves a job to do into another department chosen in the combo inside its list item. The
        /// combo falls back to its hint text when the user picks the job's current department,
        /// answers No, or the page changed while the question was open. The move runs only under a
        /// work order lock from TryLockPratica, and the lock is released right after.
        /// </summary>
        private void CB_ALTRI_REPARTI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox))
            {
                return;
            }
            ComboBox cmbBoxOwner = sender as ComboBox;

            e.Handled = true;
            if (m_bIgnoreSelChanged)
            {
                m_bIgnoreSelChanged = false;
                return;
            }
            // Set before any UnselectItem below. That call changes this combo's selection, the
            // handler re-enters, finds the flag set, clears it and returns.
            m_bIgnoreSelChanged = true;

            object item = LB_COMMESSE_DA_LAVORARE.GetListBoxItem(sender);
            if (!(item is Commessa))
            {
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }
            Commessa cm = item as Commessa;
            if (cm == null)
            {
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }

            Reparto repart = null;
            try
            {
                if (!(cmbBoxOwner.SelectedItem is Reparto))
                {
                    m_bIgnoreSelChanged = false;
                    return;
                }
                repart = cmbBoxOwner.SelectedItem as Reparto;
                if (repart.RepCod == cm.RepCodCurrent)
                {
                    cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            
            m_sbResMsg.Clear();
            m_sbResMsg.Append(App.ThisApp.SelectedData.Operaio.OpeNome).Append(",").AppendLine().
                Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_SPOSTA_LAV).
                Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM1, cm.Veicolo.DescrizioneVerbose).
                Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM2, "Reparto");
            MessageBoxResult mbSposta = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNo);
            m_sbResMsg.Clear();
            if (!IsPageLavorazioni)
            {
                OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_MSGBOX_TIMEOUT, MessageBoxButton.OK);
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            if (mbSposta == MessageBoxResult.No)
            {
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }

            // A lock held by another user adds the holder's lock info to the messages. Any other
            // non-zero notification adds a lock-failed message. The move runs only when IsLockOk.
            NotificheIO noti = BLL.Instance.TryLockPratica(cm, 3, 300);
            if (cm.IsLockedByAnotherUser)
            {
                m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_STOP_DATI_LOCKED.ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName)).Append(cm.LockInfos.GetLockInfoHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName));
            }
            else if (noti != 0)
            {
                m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_LOCK_FAILED);
            }
            bool spostaok = false;
            if (cm.IsLockOk)
            {
                // The chosen department's order number for the job's work type is passed as a
                // byte.
                spostaok = cm.SpostaInReparto(LB_COMMESSE_DA_LAVORARE, (byte)repart.RepOrderNumber4GivenTipologiaLav, m_sbResMsg);
                BLL.Instance.Unlock(cm);

            }
            if (m_sbResMsg.Length > 0)
            {
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }
            // A failed move resets the combo. The flag is cleared at the end because on success no
            // UnselectItem re-entry clears it.
            if (!spostaok)
            {
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
            }
            m_bIgnoreSelChanged = false;
        }
        
        /// <summary>
        /// Questo gestore contestuale della SelectionChanged è applicato ai datatemplates
        /// relativi al cvs delle commesse da lavorare sia che il datatemplate specifico
        /// sia inserito nella collezione dei resources (nella ListBox) sia che lo sia
        /// all'interno del cell (griglia) relativo al datatemplate stesso
        /// </summary>
        private void CB_TERMINALI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox))
            {
                return;
            }
            ComboBox cmbBoxOwner = sender as ComboBox;

            e.Handled = true;
            if (m_bIgnoreSelChanged)
            {
                m_bIgnoreSelChanged = false;
                return;
            }
            m_bIgnoreSelChanged = true;

            object item = LB_COMMESSE_DA_LAVORARE.GetListBoxItem(sender);
            if (!(item is Commessa))
            {
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }
            Commessa cm = item as Commessa;
            if (cm == null)
            {
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }

            // The confirmation comes before the check that a terminal is selected.
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            
            m_sbResMsg.Clear();
            m_sbResMsg.Append(App.ThisApp.SelectedData.Operaio.OpeNome).Append(",").AppendLine().
                Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_SPOSTA_LAV).
                Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM1, cm.Veicolo.DescrizioneVerbose).
                Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM2, App.ThisApp.AssemblyProduct);
            MessageBoxResult mbSposta = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNo);
            m_sbResMsg.Clear();
            if (!IsPageLavorazioni)
            {
                OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_MSGBOX_TIMEOUT, MessageBoxButton.OK);
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            if (mbSposta == MessageBoxResult.No)
            {
                cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                return;
            }

            try
            {
                if (!(cmbBoxOwner.SelectedItem is Terminale))
                {
                    m_bIgnoreSelChanged = false;
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            Terminale selT = cmbBoxOwner.SelectedItem as Terminale;
            CCorrIdList corrIDs = new CCorrIdList();
            // Loads the operators associated with the target terminal.
            App.ThisApp.HandleData.LoadCorrispondenze(corrIDs, CorrAssociazioneTypes.TER_OPE, selT.IdTerminale.ToString(), "", "", m_sbResMsg);
            // In analytic mode, the target terminal needs at least one associated operator and
            // both association flags on. Otherwise the move is refused, a message names the
            // terminal and the combo is reset.
            if (App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffAnalitica)
            {
                if (corrIDs.Count == 0 || !selT.AssociazioniTermOpeLavAbilitate || !selT.AssociazioniTermOpeManAbilitate)
                {
                    m_sbResMsg.Clear();
                    m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_ALERT_SPOSTA_IN).Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM1, selT.DescrizioneTerminale);
                    OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                    m_sbResMsg.Clear();
                    cmbBoxOwner.UnselectItem(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_HINT_TEXT_CBOX_ALTRI_TERM);
                    return;
                }
            }
            // Existing terminal-document links of the target for this document are deleted before
            // new ones are saved, so repeating the move does not add duplicates. One link is saved
            // per associated operator; three associated operators give three links.
            App.ThisApp.HandleData.DeleteCorrId(DataUtility.GetCorrIdSqlCmd(CorrIdSqlCmdTypes.TER_DOC, CorrAssociazioneTypes.TER_DOC, selT.IdTerminale.ToString(), "", cm.SchedaLavori.DocCod), m_sbResMsg);
            foreach (CCorrispondenzaId corrId in corrIDs)
            {
                CCorrispondenzaId cH = new CCorrispondenzaId(CorrAssociazioneTypes.TER_DOC, selT.IdTerminale.ToString(), corrId.CorrId1, cm.SchedaLavori.DocCod);
                App.ThisApp.HandleData.Save(cH, m_sbResMsg);
            }
            // The job leaves this terminal's list only when its own link here was deleted.
            if (App.ThisApp.HandleData.DeleteCorrId(DataUtility.GetCorrIdSqlCmd(CorrIdSqlCmdTypes.TER_DOC, CorrAssociazioneTypes.TER_DOC, Terminale.IdTerminale.ToString(), "", cm.SchedaLavori.DocCod), m_sbResMsg))
            {
                App.ThisApp.CommesseDaLav.Remove(cm);
            }

            m_sbResMsg.Clear();
            m_bIgnoreSelChanged = false;
        }

        #endregion

        #region LB_COMMESSE_IN_LAVORAZIONE

        /// <summary>
        /// Changes the activity of a job in work from the combo inside its list item. Company-hours
        /// jobs, jobs with no activity text, and picking the activity already set are ignored. A
        /// running job is asked about, then ended and restarted under the new activity with a new
        /// identity and its existing resource and token. A paused job only gets the new activity
        /// fields and no punches.
        /// </summary>
        private void CB_ATT_OPE_X_VEIC_INLAV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox))
            {
                return;
            }
            ComboBox cmbBoxOwner = sender as ComboBox;
            // Only the combo named CB_ATT_OPE_X_VEIC_INLAV is handled. Other combos return before
            // the event is marked handled.
            if (cmbBoxOwner.Name != "CB_ATT_OPE_X_VEIC_INLAV")
            {
                return;
            }

            e.Handled = true;
            if (m_bIgnoreSelChanged)
            {
                m_bIgnoreSelChanged = false;
                return;
            }

            object item = LB_COMMESSE_IN_LAVORAZIONE.GetListBoxItem(sender);
            if (!(item is Commessa))
            {
                return;
            }
            Commessa cm = item as Commessa;
            if (cm == null)
            {
                return;
            }

            if (cm.IsOreAzienda || cm.AttOpeDescr.Length == 0)
            {
                return;
            }
            try
            {
                if (cmbBoxOwner.SelectedValue.ToString() == cm.AttOpeDescr)
                {
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            MessageBoxResult mbToChngAttOpe = MessageBoxResult.Yes;
            if (!cm.IsInPausaLavoro)
            {
                m_sbResMsg.Clear();
                m_sbResMsg.Append(App.ThisApp.SelectedData.Operaio.OpeNome).Append(",").AppendLine().
                     Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_CHANGE_ATT_LAV_INCORSO).AppendLine().
                     Append(cm.Veicolo.DescrizioneVerbose).Append("?");
                mbToChngAttOpe = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNo);
                m_sbResMsg.Clear();
            }

            // If the page changed while the question was open, a timeout message is shown and
            // nothing is changed.
            if (!IsPageLavorazioni)
            {
                OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_MSGBOX_TIMEOUT, MessageBoxButton.OK);
                return;
            }

            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            if (mbToChngAttOpe == MessageBoxResult.Yes)
            {
                #region Fase 1 di auto-elaborazione cambiamento tipo di attività
                try
                {
                    AttivitaOperai aoSel = cmbBoxOwner.SelectedItem as AttivitaOperai;
                    App.ThisApp.SelectedData.AttOpe = aoSel;
                    cm.AttOpeDescr = aoSel.AttOpeDescr;
                    cm.OreBadgeAttCod = aoSel.BadgeAttCod;
                    cm.OreBadgeAttBaseCod = aoSel.AttBaseCod;
                    App.ThisApp.SelectedData.CommessaInLav = cm;

                    // The end is automatic and without list updates, so the job stays in the
                    // in-work list. The new start skips the confirmation and does not return to
                    // the operator page.
                    if (!cm.IsInPausaLavoro && DoTimbraFineLavoro(DateTime.Now, true, false))
                    {
                        m_sbResMsg.Clear();
                        App.ThisApp.SelectedData.CommessaDaLav = cm;
                        DoTimbraInizioLav(DateTime.Now, false, true, false, cm.Ris40Id, cm.Log40Token);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    return;
                }
                #endregion
            }
            else
            {
                // No restores the previous activity. The flag swallows the SelectionChanged this
                // assignment raises.
                m_bIgnoreSelChanged = true;
                cmbBoxOwner.SelectedValue = cm.AttOpeDescr;
            }

            m_sbResMsg.Clear();
        }

        #endregion

        #region LB_ATTIVITA_OPERAI

        /// <summary>
        /// Handles a tap on an activity. Duration mode goes to the duration page. Without
        /// Industria40, the start runs with a confirmation, and a declined or failed start clears
        /// the selection so the activity can be tapped again. With Industria40, the resource list
        /// is loaded and shown.
        /// </summary>
        private void LB_ATTIVITA_OPERAI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(LB_ATTIVITA_OPERAI.SelectedItem is AttivitaOperai))
                {
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            App.ThisApp.SelectedData.AttOpe = LB_ATTIVITA_OPERAI.SelectedItem as AttivitaOperai;

            if (Terminale.IsDurataLavoroAbilitata)
            {
                IsPageDurataLavoro = true;
            }
            else
            {
                if (!IsIndustria40Enabled)
                {
                    if (!DoTimbraInizioLav(DateTime.Now, true, false, true))
                    {
                        LB_ATTIVITA_OPERAI.UnselectAll();
                    }
                }
                else
                {
                    AssignDataToLbRisorseI40();
                    IsPageRisorseI40 = true;
                }
            }
        }

        /// <summary>
        /// Handles a tap on a resource. The start runs with a confirmation and passes the
        /// resource's identifier and current token. A declined or failed start clears the
        /// selection.
        /// </summary>
        private void LB_RISORSE_I40_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(LB_RISORSE_I40.SelectedItem is RisorsaI40))
                {
                    return;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }

            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            App.ThisApp.SelectedData.RisorsaI40 = LB_RISORSE_I40.SelectedItem as RisorsaI40;
            if (!DoTimbraInizioLav(DateTime.Now, true, false, true, App.ThisApp.SelectedData.RisorsaI40.Identificativo, App.ThisApp.SelectedData.RisorsaI40.TokenCorrente))
            {
                LB_RISORSE_I40.UnselectAll();
            }
        }

        #endregion

        private void BTN_ICONIZED_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void BTN_FINE_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoExitApp();
        }

        /// <summary>
        /// Asks for confirmation first. Yes stops the inactivity timer and shuts the application
        /// down with EXIT_CODE_NORMAL.
        /// </summary>
        private void DoExitApp()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            MessageBoxResult resMessageBoxDoYouWant = OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_USCITA_TOUCHFLOW, MessageBoxButton.YesNo);
            if (resMessageBoxDoYouWant == MessageBoxResult.Yes)
            {
                DoTimerOpAction(WindowsUtility.TimerOpActions.STOP_TIMERS);
                Application.Current.Shutdown((int)App.EAppExitCode.EXIT_CODE_NORMAL);
            }
        }


        #region LOAD TUTTO

        private void BTN_LOAD_TUTTO_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoLoadTutto();
        }

        /// <summary>
        /// Toggles load-all only for the list of the current page and reloads that list. On the
        /// other pages only the button text is refreshed.
        /// </summary>
        private void DoLoadTutto()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            if (IsPageOperai)
            {
                m_bBtnLoadAllOpe = !m_bBtnLoadAllOpe;
                AssignDataToLbOperai(m_bBtnLoadAllOpe);
            }
            else if (IsPageLavorazioni)
            {
                m_bBtnLoadAllLav = !m_bBtnLoadAllLav;
                AssignDataToLbCommesseDaLav(m_bBtnLoadAllLav);
            }
            else if (IsPageMansioni)
            {
                m_bBtnLoadAllAtt = !m_bBtnLoadAllAtt;
                AssignDataToLbAttOpe(m_bBtnLoadAllAtt);
            }

            SetBtnLoadAllContent();
        }

        #endregion

        #region FOTO

        private void BTN_ASSIGN_FOTO_TO_COMMESSE_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            AssignFotoToCommesse();
        }

        /// <summary>
        /// AllowsTransparency is set before ShowDialog, since WPF allows changing it only before a
        /// window is shown. The window receives the to-do jobs as its job list.
        /// </summary>
        private void AssignFotoToCommesse()
        {
            FotoManagerWindow fmw = new FotoManagerWindow(App.ThisApp.HandleData, Terminale.ScalingFactor);
            fmw.Owner = this;
            fmw.AllowsTransparency = true;
            fmw.Background = Brushes.Transparent;
            fmw.Commesse = App.ThisApp.CommesseDaLav;

            Blur();
            fmw.ShowDialog();
            UnBlur();
        }

        #endregion


        #region ORDINAMENTO LISTBOX COMMESSE_DA_LAVORARE

        private void BTN_ORDER_BY_VEIDESCR_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoOrderByVeiDescr(sender);
        }
        /// <summary>
        /// Every sort puts IsOreAzienda descending first, so company-hours jobs (true) stay above
        /// the others. The chosen column follows in its flipped direction. Example: the description
        /// starts Ascending, so the first click sorts from Z to A.
        /// </summary>
        private void DoOrderByVeiDescr(object sender)
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            if (m_sortdirDescrVeic == ListSortDirection.Ascending)
            {
                m_sortdirDescrVeic = ListSortDirection.Descending;
            }
            else
            {
                m_sortdirDescrVeic = ListSortDirection.Ascending;
            }

            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Clear();
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("IsOreAzienda", ListSortDirection.Descending));
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Veicolo.Descrizione", m_sortdirDescrVeic));
            IsOrderByVeiDescr = true;
        }

        private void BTN_ORDER_BY_CUBOM_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoOrderByCubo();
        }
        /// <summary>
        /// Same scheme on the cubo column: its stored direction flips before each sort.
        /// </summary>
        private void DoOrderByCubo()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            if (m_sortdirCuboM == ListSortDirection.Ascending)
            {
                m_sortdirCuboM = ListSortDirection.Descending;
            }
            else
            {
                m_sortdirCuboM = ListSortDirection.Ascending;
            }

            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Clear();
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("IsOreAzienda", ListSortDirection.Descending));
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("CuboMagnetico", m_sortdirCuboM));
            IsOrderByCubo = true;
        }

        private void BTN_ORDER_BY_TARGA_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoOrderByTarga();
        }
        /// <summary>
        /// Same scheme on the plate column. Its direction starts Descending, so the first click
        /// sorts plates from A to Z.
        /// </summary>
        private void DoOrderByTarga()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            if (m_sortdirTarga == ListSortDirection.Descending)
            {
                m_sortdirTarga = ListSortDirection.Ascending;
            }
            else
            {
                m_sortdirTarga = ListSortDirection.Descending;
            }

            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Clear();
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("IsOreAzienda", ListSortDirection.Descending));
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Veicolo.Targa", m_sortdirTarga));
            IsOrderByVeiTarga = true;
        }

        private void BTN_ORDER_BY_DATA_PREVISTA_CONS_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            DoOrderByDataPrevistaCons();
        }
        /// <summary>
        /// Same scheme on the expected delivery date. The first click sorts the latest dates first.
        /// </summary>
        private void DoOrderByDataPrevistaCons()
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            if (m_sortdirDataPrevistaCons == ListSortDirection.Descending)
            {
                m_sortdirDataPrevistaCons = ListSortDirection.Ascending;
            }
            else
            {
                m_sortdirDataPrevistaCons = ListSortDirection.Descending;
            }

            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Clear();
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("IsOreAzienda", ListSortDirection.Descending));
            LB_COMMESSE_DA_LAVORARE.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataPrevistaConsegna", m_sortdirDataPrevistaCons));
            IsOrderByDataPrevConsegna = true;
        }

        #endregion

        #region DURATA LAVORO

        /// <summary>
        /// The buttons step by one. The setters' range checks ignore any step that would leave 0–99
        /// hours or 0–59 minutes.
        /// </summary>
        private void BTN_INCREM_ORE_Click(object sender, RoutedEventArgs e)
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            OreDurataLavoro++;
        }

        private void BTN_INCREM_MIN_Click(object sender, RoutedEventArgs e)
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            MinDurataLavoro++;
        }

        private void BTN_DECREM_ORE_Click(object sender, RoutedEventArgs e)
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            OreDurataLavoro--;
        }

        private void BTN_DECREM_MIN_Click(object sender, RoutedEventArgs e)
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);
            MinDurataLavoro--;
        }

        /// <summary>
        /// Handles only OurCmdButton clicks whose Tag is null, since tagged buttons belong to
        /// OnCmdBtnClick. It stores the duration on the job. When RegistraDurataLavoro returns
        /// false, it writes a start/end pair that ends now: 1 h 30 min at 10:00 gives a start at
        /// 08:30 and an end at 10:00. The start is silent and with a new identity; the end is
        /// automatic and without list updates. The window always returns to the operator page.
        /// </summary>
        private void BTN_DURATA_LAVORO_OK_CmdBtnClick(object sender, RoutedEventArgs e)
        {
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            if (!(e.OriginalSource is DRAROTEC.Touch.Windows.Controls.UserControls.OurCmdButton))
            {
                return;
            }

            if ((e.OriginalSource as DRAROTEC.Touch.Windows.Controls.UserControls.OurCmdButton).Tag != null)
            {
                return;
            }
            e.Handled = true;

            App.ThisApp.SelectedData.CommessaDaLav.OreDurataLavoro = OreDurataLavoro;
            App.ThisApp.SelectedData.CommessaDaLav.MinDurataLavoro = MinDurataLavoro;
            if (!App.ThisApp.HandleData.RegistraDurataLavoro(m_sbResMsg))
            {
                DateTime dtFineLav = DateTime.Now;
                TimeSpan tsDurataLavoro = new TimeSpan(App.ThisApp.SelectedData.CommessaDaLav.OreDurataLavoro, App.ThisApp.SelectedData.CommessaDaLav.MinDurataLavoro, 0);
                DateTime dtInizioLav = dtFineLav - tsDurataLavoro;

                App.ThisApp.SelectedData.CommessaInLav = App.ThisApp.SelectedData.CommessaDaLav;
                if (DoTimbraInizioLav(dtInizioLav, false, true, true, null, null, true) && DoTimbraFineLavoro(dtFineLav, true, false))
                {
                    m_sbResMsg.Clear();
                    m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_WRITE_COPPIA_INIFINELAV_OK);
                }
            }

            IsPageOperai = true;

            if (m_sbResMsg.Length > 0)
            {
                System.Media.SystemSounds.Exclamation.Play();
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
            }
        }

        #endregion

        /// <summary>
        /// Questo gestore contestuale dell'OnCmdBtnClick è applicato ai datatemplates
        /// relativi al cvs delle commesse da lavorare sia che il datatemplate specifico
        /// sia inserito nella collezione dei resources (nella ListBox) sia che lo sia
        /// all'interno del cell (griglia) relativo al datatemplate stesso
        /// </summary>
        private async void OnCmdBtnClick(object sender, RoutedEventArgs e)
        {
            // 1st, check
            if (!(e.OriginalSource is DRAROTEC.Touch.Windows.Controls.UserControls.OurCmdButton))
            {
                return;
            }

            // 2nd, check
            DRAROTEC.Touch.Windows.Controls.UserControls.OurCmdButton uocb = e.OriginalSource as DRAROTEC.Touch.Windows.Controls.UserControls.OurCmdButton;
            // Buttons without a Tag are left to BTN_DURATA_LAVORO_OK_CmdBtnClick. Tags not listed
            // below are ignored without marking the event handled.
            if (uocb.Tag == null)
            {
                return;
            }
            bool bTerminaLavori = uocb.Tag.Equals("BTN_TERMINA");
            bool bSpostaInNextReparto = uocb.Tag.Equals("BTN_NEXT_REPARTO");
            bool bSchedaLavori = uocb.Tag.Equals("BTN_SCHEDA_LAVORI");
            bool bFotoGallery = uocb.Tag.Equals("BTN_FOTOGRAFIE");
            bool bPausaLav = uocb.Tag.Equals("BTN_PAUSA_LAVORO");
            bool bRipresaLav = uocb.Tag.Equals("BTN_RIPRESA_LAVORO");
            bool bOrdineRicambi = uocb.Tag.Equals("BTN_ORDINE_RICAMBI");

            if (!bTerminaLavori && !bSpostaInNextReparto && !bSchedaLavori && !bFotoGallery && !bPausaLav && !bRipresaLav && !bOrdineRicambi)
            {
                return;
            }

            // Ordine: 1° - Gestione del flusso generale della funzione

            m_sbResMsg.Clear();
            e.Handled = true;
            DoTimerOpAction(WindowsUtility.TimerOpActions.RESTART_HIDING_TIMER);

            // 3° - Scopro il ListBox manipolato
            Type t = typeof(ListBox);
            // The job comes from the list item that holds the button, found by walking up the
            // visual tree to the enclosing ListBox. GetCommessaSel may return null and report why
            // in m_sbResMsg.
            object item = DRAROTEC.Windows.WindowsExtensionMethods.GetVisualTreeObjectParent(e.OriginalSource, t);
            if (item == null || !(item is ListBox))
            {
                return;
            }

            // Ricavo il Cvs da manipolare
            Commessa cm = (item as ListBox).GetCommessaSel(ListBoxItemClickSources.BUTTON, e, m_sbResMsg);

            if (cm == null)
            {
                if (m_sbResMsg.Length > 0)
                {
                    OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                }
                return;
            }

            // Ordine: 2° - Gestione della selezione di uno ed un solo oggetto Commessa

            if (bSchedaLavori)
            {
                ElabSchedaLavori(cm);
                return;
            }

            if (bOrdineRicambi)
            {
                ElabOrdineRicambi(cm);
                return;
            }
            
            if (bFotoGallery)
            {
                // On a true result, the save is awaited. Because the handler is async void, the UI
                // stays responsive, and the code after the await runs back on the WPF dispatcher
                // thread. On false, and only when no background tasks are pending, the photos are
                // cleaned up and the work order is unlocked if it was locked. A null result does
                // nothing.
                bool? dlgRes = ShowFotografie(cm);
                if (dlgRes == true)
                {
                    await BLL.Instance.DoSaveFotoAsync(cm, m_sbResMsg, true);
                    if (m_sbResMsg.Length > 0)
                    {
                        App.ThisAppMainWnd.OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                        m_sbResMsg.Clear();
                    }
                }
                else if (dlgRes == false && !BLL.Instance.Tasks.Any())
                {
                    BLL.Instance.CleanUpFoto(cm.Fotografie);
                    if (cm.IsLockedPratica == true)
                    {
                        BLL.Instance.UnlockPratica(cm);
                    }
                }

                return;
            }

            if (bPausaLav)
            {
                DoPausaLavoro(cm);
                return;
            }

            if (bRipresaLav)
            {
                DoRipresaLavoro(cm);
                return;
            }

            // From here on, terminate and move act on this job as the job to do.
            App.ThisApp.SelectedData.CommessaDaLav = cm;

            // Ordine: 3° - Gestione dei blocchi di comlpetamento delle operazioni
            bool bCheckIfCanDo = true;
            if (bTerminaLavori)
            {
                // Terminating is refused while ExistsTimbratura finds a work start on this work
                // order. The text it put in m_sbResMsg fills the first placeholder of the refusal
                // message.
                if (App.ThisApp.HandleData.ExistsTimbratura(CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE, false, true, true, true, App.ThisApp.IsModalitaOperativaEsterna, App.ThisApp.SelectedData.Operaio.OpeCod,
                                                            App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocAnno, App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocNumero, m_sbResMsg))
                {
                    StringBuilder sbMsgExist = new StringBuilder();
                    sbMsgExist.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_EXIST_LAVINCORSO_NO_TERMLAV).Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM1, m_sbResMsg.ToString());
                    OurMessageBox(sbMsgExist.ToString(), MessageBoxButton.OK);
                    m_sbResMsg.Clear();
                    return;
                }
                else
                {
                    if (!IsStatoPraticaCoerente())
                    {
                        return;
                    }
                    else
                    {
                        // After the state check, any text in m_sbResMsg stops the operation before
                        // the confirmation.
                        bCheckIfCanDo = m_sbResMsg.Length == 0;
                    }
                }
            }

            // Ordine: 4° - Dichiarazione dell'esigenza di confermare l'operazione in base alla richiesta
            if (bCheckIfCanDo)
            {
                if (bTerminaLavori)
                {
                    bCheckIfCanDo = OurMessageBox(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_ENDLAV, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                }
                else if (bSpostaInNextReparto)
                {
                    m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CONF_SPOSTA_IN_NEXT_REP).Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM1, cm.Veicolo.DescrizioneVerbose).Replace(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_PLACEHOLDER_PARAM2, cm.DescrizioneNextReparto);
                    bCheckIfCanDo = OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                    m_sbResMsg.Clear();
                }
            }

            if (bCheckIfCanDo && bTerminaLavori)
            {
                // In external mode, terminating also writes a CAUSALE_OPEFITTIZIA_BLOCCOAZIONI
                // punch, and its result decides whether to go on.
                if (App.ThisApp.IsModalitaOperativaEsterna)
                {
                    App.ThisApp.SelectedData.CommessaInLav = cm;
                    bCheckIfCanDo = App.ThisApp.HandleData.RegistraTimbratura(App.ThisApp.IsModalitaOperativaTF5Stelle,
                                                                              App.ThisApp.IsModalitaOperativaEsterna,
                                                                              App.ThisApp.ExportToFileName,
                                                                              App.ThisApp.m_TERMINALE.IdTerminale,
                                                                              App.ThisApp.SelectedData.Operaio.OpeCod,
                                                                              App.ThisApp.SelectedData.AttOpe.BadgeAttCod,
                                                                              null,
                                                                              null,
                                                                              App.ThisApp.SelectedData.CommessaDaLav,
                                                                              App.ThisApp.SelectedData.CommessaInLav,
                                                                              CausaleTimbratura.CAUSALE_OPEFITTIZIA_BLOCCOAZIONI,
                                                                              DateTime.Now,
                                                                              false,
                                                                              m_sbResMsg);
                }
            }

            // Ordine: 5° - Gestione del lock della commessa
            bool? resLock = null;
            // In TF5Stelle mode the work order is locked first, and the operation goes on only
            // with a true lock result. Lock errors are shown with the lock holder's info.
            if (bCheckIfCanDo && App.ThisApp.IsModalitaOperativaTF5Stelle)
            {
                StringBuilder sbMsgErrorLockPratica = new StringBuilder();
                resLock = BLL.Instance.LockPratica(cm, sbMsgErrorLockPratica);
                if (sbMsgErrorLockPratica.Length > 0)
                {
                    m_sbResMsg.Append(sbMsgErrorLockPratica.ToString().ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName)).Append(cm.LockInfos.GetLockInfoHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName));
                }
                bCheckIfCanDo = resLock == true;
            }

            // Ordine: 6° - Gestione del caso in cui tutto sia in ordine
            if (bCheckIfCanDo)
            {
                if (bTerminaLavori)
                {
                    bCheckIfCanDo = cm.TerminaLavorazioni(LB_COMMESSE_DA_LAVORARE, App.ThisApp.HandleData, true, m_sbResMsg);
                    // If the vehicle was in work, its running punch is ended without asking, with
                    // the terminate flag set, so it is not put back among the jobs to do.
                    if (cm.IsVeicoloInLavorazione)
                    {
                        App.ThisApp.SelectedData.CommessaInLav = cm;
                        LB_COMMESSE_IN_LAVORAZIONE.UnselectAll();
                        DoTimbraFineLavoro(DateTime.Now, true, true, false, bTerminaLavori);
                    }
                    if (bCheckIfCanDo)
                    {
                        m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_LAV_TERMINATE);
                        App.ThisApp.HandleData.ResettaCausaliPausaLavoroInInizioLavoro(App.ThisApp.IsModalitaOperativaEsterna,
                                                                                       App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocAnno,
                                                                                       App.ThisApp.SelectedData.CommessaDaLav.SchedaLavori.DocNumero, m_sbResMsg);
                    }
                }
                else if (bSpostaInNextReparto)
                {
                    // Moving to the next department also ends a running job, this time with a
                    // confirmation and with list updates. The moved flag makes the end only remove
                    // the job from the in-work list.
                    bCheckIfCanDo = cm.SpostaInNextReparto(LB_COMMESSE_DA_LAVORARE, App.ThisApp.HandleData, m_sbResMsg);
                    if (cm.IsVeicoloInLavorazione)
                    {
                        App.ThisApp.SelectedData.CommessaInLav = cm;
                        LB_COMMESSE_IN_LAVORAZIONE.UnselectAll();
                        DoTimbraFineLavoro(DateTime.Now, false, true, bSpostaInNextReparto);
                    }
                    if (bCheckIfCanDo)
                    {
                        m_sbResMsg.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_MEM_OK);
                    }
                }
            }

            // Ordine: 7° - Gestione del rilascio del lock
            if (resLock == true)
            {
                // The lock is released only when this call took it.
                BLL.Instance.UnlockPratica(cm);
            }

            //Viene visualizzata la OurMessageBox del m_sbResMsg (che è sempre il ritorno dell'operazione).
            if (m_sbResMsg.Length > 0)
            {
                // The sound plays only on success, while the same box also shows error text.
                if (bCheckIfCanDo)
                {
                    System.Media.SystemSounds.Exclamation.Play();
                }
                OurMessageBox(m_sbResMsg.ToString(), MessageBoxButton.OK);
                m_sbResMsg.Clear();
            }
        }

        #region DIFFERENZIAZIONE ANALITICA

        #region CB_REPARTI_GESTITI

        /// <summary>
        /// A department picked at an index above 0 becomes the selected one. The operator list
        /// reloads, the header and the terminal's department code follow, and operator load-all
        /// turns off. Setting the index back to 0 lets the same department be picked again. The
        /// SelectionChanged this raises at index 0 fails the test and does nothing.
        /// </summary>
        private void CB_REPARTI_GESTITI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (CB_REPARTI_GESTITI.SelectedIndex > 0)
                {
                    Reparto repS = (Reparto)CB_REPARTI_GESTITI.SelectedItem;
                    if (repS != null)
                    {
                        repS.IsItemSelezionato = true;
                        App.ThisApp.HandleData.Reparti.ResetSelected(repS.RepCod);
                        AssignDataToLbOperai(false);
                        CB_REPARTI_GESTITI.SelectedIndex = 0;
                        Descrizione = Terminale.DescrizioneTerminaleVerbose + " - " + repS.DescrizioneVerbose;
                        Terminale.CodiceRepartoGestito = repS.RepCod;
                        m_bBtnLoadAllOpe = false;
                        SetBtnLoadAllContent();
                    }
                }
            }
            catch (ArgumentOutOfRangeException) { }
        }

        #endregion

        #endregion

        #region Gestori contestuali allo zoom di MainWnd sul tocco

        /// <summary>
        /// Touch manipulation on the window is limited to scaling, measured relative to the window
        /// itself.
        /// </summary>
        private void Window_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            e.ManipulationContainer = this;
            e.Mode = ManipulationModes.Scale;
        }

        /// <summary>
        /// The larger of the X and Y scale in each delta picks the direction. Above 1.0 the factor
        /// grows by 0.025 per delta event, below 1.0 it shrinks by 0.025, and exactly 1.0 leaves it
        /// unchanged. Example: a delta of 1.02 by 0.98 grows it.
        /// </summary>
        private void Window_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            ManipulationDelta md = e.DeltaManipulation;
            double nScaleFactor = md.Scale.Y;
            if (md.Scale.X >= md.Scale.Y)
            {
                nScaleFactor = md.Scale.X;
            }

            if (nScaleFactor > 1.0)
            {
                Terminale.ScalingFactor += +0.025;
            }
            else if (nScaleFactor < 1.0)
            {
                Terminale.ScalingFactor += -0.025;
            }

            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// The whole text is selected before a Delete key event is raised on the box, so the Delete
        /// acts on all of it and the operator types into an empty field.
        /// </summary>
        private void TBOX_DURATA_LAV_ORE_GotFocus(object sender, RoutedEventArgs e)
        {
            TBOX_DURATA_LAV_ORE.SelectAll();
            TBOX_DURATA_LAV_ORE.RaiseKeyboardRoutedEvent(Key.Delete);
        }

        /// <summary>
        /// Same behavior for the minutes box.
        /// </summary>
        private void TBOX_DURATA_LAV_MIN_GotFocus(object sender, RoutedEventArgs e)
        {
            TBOX_DURATA_LAV_MIN.SelectAll();
            TBOX_DURATA_LAV_MIN.RaiseKeyboardRoutedEvent(Key.Delete);
        }
    }
}
