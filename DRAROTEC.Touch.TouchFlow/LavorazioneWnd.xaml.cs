/*
 * A touch dialog that builds a new work order (a Commessa of type NewLav) and saves it through
 * App.ThisApp.HandleData. The window's DataContext is m_COMMESSA, so the XAML text boxes edit its
 * Cliente and Veicolo directly. Typing in the plate or surname box replaces the current vehicle or
 * customer with a new one and shows a popup of matching stored records. Picking a record from a
 * popup swaps the stored record into the order. OnCmdBtnClick handles the three command buttons:
 * cancel closes with false, while both OK buttons reconcile codes, push pending bindings, fill
 * derived fields, save the order, its predefined work-sheet lines and any operator assignment, and
 * set DialogResult to the outcome.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DRAROTEC.Common.Sys;
using DRAROTEC.Touch.Data;
using DRAROTEC.Touch.Resources.Properties;
using DRAROTEC.Touch.Windows.Controls.UserControls;
using DRAROTEC.Windows;

namespace DRAROTEC.Touch.TouchFlow
{
    /// <summary>
    /// Interaction logic for LavorazioneWnd.xaml
    /// </summary>
    public partial class LavorazioneWnd : BaseWindow
    {
        public LavorazioneWnd(double dScalingFactor)
        {
            // Set before the XAML loads: its scale binding reads this property, which does not notify.
            this.ScalingFactor = dScalingFactor;
            InitializeComponent();

            // Reset here so a caller reads true only after a successful save started from
            // BTN_OK_TIMBRA_INIZIO.
            this.IsOkTimbraInizioClick = false;

            ItemBaseList empties = new ItemBaseList();
            // Failures are OR-ed into HasErrorsOnInit, so both loads always run and one failure
            // cannot be hidden by a later success; their messages accumulate in ResultMessage.
            this.HasErrorsOnInit |= !App.ThisApp.HandleData.LoadCubiMagnLiberi(empties, this.ResultMessage);
            // Fills the field by ref; after a successful save, OnCmdBtnClick turns this list into
            // the work sheet's initial lines.
            this.HasErrorsOnInit |= !App.ThisApp.HandleData.LoadVociCinquestelleSoloPredefinite(ref m_VociCinquestelleSoloPredefinite, this.ResultMessage);

            ItemBaseList smalti = new ItemBaseList(SmaltoTypes.Tutti);
            this.CB_TIPO_SMALTO.ItemsSource = smalti;

            // The cube combo shows the free cubes loaded above; a picked item's ItemDescr becomes
            // CuboMagnetico on OK.
            Binding empty_binding = new Binding();
            empty_binding.Source = empties;
            this.CB_CUBOMGN.SetBinding(ComboBox.ItemsSourceProperty, empty_binding);

            // The order under construction, exposed as NuovaLavorazione; the XAML bindings write
            // into it through the DataContext.
            m_COMMESSA = new Commessa(CommessaTypes.NewLav, false);
            this.DataContext = m_COMMESSA;

            // Command buttons raise a routed event that bubbles up to the window; the handler
            // filters out the buttons it does not own by name.
            this.AddHandler(OurCmdButton.CmdBtnClickEvent, new RoutedEventHandler(this.OnCmdBtnClick));
            this.OURMESSAGEBOX.SetMainLayoutContainer(this.MAIN_LAYOUT_CONTAINER);

            // Any load failure closes the window straight from the constructor, and ResultMessage
            // keeps the reasons.
            if (this.HasErrorsOnInit) { this.Close(); }
        }

        private double m_dScalingFactor;
        public double ScalingFactor
        {
            get
            {
                return m_dScalingFactor;
            }

            set
            {
                // Only stores the value and raises no change notification, so bindings read it
                // once.
                if (m_dScalingFactor != value)
                {
                    m_dScalingFactor = value;
                }
            }
        }

        private Commessa m_COMMESSA;
        public Commessa NuovaLavorazione
        {
            get { return m_COMMESSA; }
        }

        public bool IsOkTimbraInizioClick { get; set; }

        /// <summary>
        /// Loads the department combo with the departments of the selected work type and selects
        /// the first one. It is called both on work-type change and when the department combo
        /// loads. The null check covers a work-type selection change that happens before the
        /// department combo exists.
        /// </summary>
        private void SetCbRepartiData()
        {
            TipologiaLav TLin = (TipologiaLav)this.CB_TIPOLAV.SelectedItem;
            if (TLin == null) { return; }

            if (this.CB_REPARTI != null)
            {
                this.CB_REPARTI.ItemsSource = TLin.RepartiPerTipologiaLav;
                this.CB_REPARTI.SelectedIndex = 0;
            }
        }

        private void OnCmdBtnClick(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is OurCmdButton))
            { return; }

            OurCmdButton Btn = e.OriginalSource as OurCmdButton;
            // Clicks from any other OurCmdButton are left unhandled, so they keep bubbling.
            if (Btn.Name != "BTN_OK" && Btn.Name != "BTN_OK_TIMBRA_INIZIO" && Btn.Name != "BTN_ANNULLA")
            { return; }

            e.Handled = true;

            if (Btn.Name == "BTN_ANNULLA")
            {
                this.DialogResult = false;
                return;
            }

            // An existing customer whose code differs from the vehicle's takes the vehicle over:
            // the vehicle gets that customer's code, an empty code and IsNew, so it is saved as a
            // new record. For a new customer all codes are cleared so the save can assign them.
            if (!m_COMMESSA.Cliente.IsNew)
            {
                if (m_COMMESSA.Cliente.CliCod != m_COMMESSA.Veicolo.CliCod)
                {
                    m_COMMESSA.Veicolo.CliCod = m_COMMESSA.Cliente.CliCod;
                    m_COMMESSA.Veicolo.VeiCod = string.Empty;
                    m_COMMESSA.Veicolo.IsNew = true;
                }
            }
            else
            {
                m_COMMESSA.Cliente.CliCod = string.Empty;
                m_COMMESSA.Veicolo.VeiCod = string.Empty;
                m_COMMESSA.Veicolo.CliCod = string.Empty;
            }

            BindingExpression be;
            // UpdateSource writes the current text into the bound properties now, because a
            // TextBox binding normally updates only on LostFocus, and the focus may still be in
            // the box when the button is touched.
            be = this.TBOX_CLI_COGNOME.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            { be.UpdateSource(); }

            be = this.TBOX_CLI_NOME.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            { be.UpdateSource(); }

            be = this.TBOX_CLI_TEL.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            { be.UpdateSource(); }

            be = this.TBOX_CLI_CELL.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            { be.UpdateSource(); }

            // Runs after the customer fields are pushed, so a new vehicle takes whatever customer
            // code the branch above left.
            if (m_COMMESSA.Veicolo.IsNew)
            {
                m_COMMESSA.Veicolo.VeiCod = string.Empty;
                m_COMMESSA.Veicolo.CliCod = m_COMMESSA.Cliente.CliCod;
            }

            be = this.TBOX_TARGA.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            { be.UpdateSource(); }

            be = this.TBOX_COLORE.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            { be.UpdateSource(); }

            be = this.TBOX_VEI_DESCR.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
            { be.UpdateSource(); }

            TouchItemBase sel_smalto = this.CB_TIPO_SMALTO.SelectedItem as TouchItemBase;
            if (sel_smalto != null)
            {
                // Each enamel item carries its SmaltoTypes value in Tag; with no selection the
                // vehicle gets NB.
                m_COMMESSA.Veicolo.TipoSmalto = (SmaltoTypes)sel_smalto.Tag;
            }
            else
            {
                m_COMMESSA.Veicolo.TipoSmalto = SmaltoTypes.NB;
            }

            // data sta nella commessa
            m_COMMESSA.DataEntrata = DateTime.Now;

            // Three cases: an item picked from the list stores its description; the untouched hint
            // text stores an empty string; any other typed text is stored as it is.
            TouchItemBase sel_cuboM = this.CB_CUBOMGN.SelectedItem as TouchItemBase;
            if (sel_cuboM != null)
            {
                m_COMMESSA.CuboMagnetico = sel_cuboM.ItemDescr;
            }
            else if (this.CB_CUBOMGN.Text == DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_SEL_CUBOM_HINT)
            {
                m_COMMESSA.CuboMagnetico = string.Empty;
            }
            else
            {
                // dovrebbe apparire in caso di inserimento volutamente non corretto (che sono autorizzato a fare)
                m_COMMESSA.CuboMagnetico = this.CB_CUBOMGN.Text;
            }

            // With no work type, TipoLavCod becomes null and RepartiInSequenza keeps its previous
            // value.
            TipologiaLav tl = this.CB_TIPOLAV.SelectedItem as TipologiaLav;
            if (tl != null)
            {
                m_COMMESSA.TipoLavCod = tl.TipoLavCod;
                m_COMMESSA.RepartiInSequenza = tl.RepartiPerTipologiaLav;
            }
            else
            {
                m_COMMESSA.TipoLavCod = null;
            }

            Reparto r_current = this.CB_REPARTI.SelectedItem as Reparto;
            Reparto r_next;

            if (r_current != null)
            {
                m_COMMESSA.RepCodCurrent = r_current.RepCod;
                m_COMMESSA.RepOrderNumber = r_current.RepOrderNumber4GivenTipologiaLav;
                // The next department is the one after the selected index in the work type's
                // sequence. Example: with 3 departments, index 1 gives the department at index 2
                // as next, while index 2 gives 3 == 2 + 1, so there is no next department.
                if (tl.RepartiPerTipologiaLav.Count == 1 || tl.RepartiPerTipologiaLav.Count == (this.CB_REPARTI.SelectedIndex + 1))
                {
                    m_COMMESSA.RepCodNext = null;
                }
                else
                {
                    r_next = tl.RepartiPerTipologiaLav[this.CB_REPARTI.SelectedIndex + 1];
                    if (r_next != null)
                    {
                        m_COMMESSA.RepCodNext = r_next.RepCod;
                    }
                }
            }
            else
            {
                m_COMMESSA.RepCodCurrent = null;
                m_COMMESSA.RepOrderNumber = null;
            }

            // True only when the chosen current department is the one that TouchFlow manages.
            m_COMMESSA.IsInRepartoGestitoDalTouchFlow = (m_COMMESSA.RepCodCurrent == App.ThisApp.HandleData.Reparti.RepartoGestitoDalTouchFlow.RepCod);

            // If the plate already has records in progress, the user must confirm; answering No
            // closes the dialog with false and saves nothing.
            if (App.ThisApp.HandleData.GetConsuntiviInLavorazioneCount(m_COMMESSA.Veicolo.Targa) > 0)
            {
                if (this.OURMESSAGEBOX.Show(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_EXIST_CONS, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    this.DialogResult = false;
                    return;
                }
            }

            // Only a stored customer that was modified and was not seen as locked is locked before
            // saving. If the lock attempt shows another user holds it, the message tells the user
            // the customer data will not be saved, and the order save below still runs.
            if ((m_COMMESSA.Cliente.IsNew == false) && m_COMMESSA.Cliente.IsModified && m_COMMESSA.Cliente.IsNotLockedByAnotherUser)
            {
                m_COMMESSA.ResetInfoLocks();
                BLL.Instance.LockCliente(m_COMMESSA.Cliente, ref m_COMMESSA.m_LockInfos);
                if (m_COMMESSA.Cliente.IsLockedByAnotherUser)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_CLIENTE_LOCKED.ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName)).AppendHtmlLine()
                      .Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_DATA_WILL_NOT_SAVED.ToHTMLColoredLabel(App.ThisApp.MsgBoxTextColorName))
                      .Append(m_COMMESSA.LockInfos.GetLockInfoHtmlText(App.ThisApp.InfoLabelColorName, App.ThisApp.InfoTextColorName));
                    this.OURMESSAGEBOX.Show(sb.ToString(), MessageBoxButton.OK);
                }
            }

            bool success_save = App.ThisApp.HandleData.Save(m_COMMESSA, this.ResultMessage);

            // The lock taken above is released after the save, whether or not the save succeeded.
            if (m_COMMESSA.Cliente.IsLockedByMe)
            {
                BLL.Instance.UnlockCliente(m_COMMESSA.Cliente);
            }

            // Imposta i campi del dtb SchedaLav ed inserisce tutte le voci a £0
            if (success_save && this.m_VociCinquestelleSoloPredefinite.Count > 0)
            {
                // Sets the customer's VAT first, so that IvaClienteOrOrdinaria, read below for
                // every line, reflects this customer.
                App.ThisApp.HandleData.SetIvaCliente(m_COMMESSA.Cliente);

                // Builds one line per predefined entry. Each line gets the VAT rate and code,
                // operator key 0, the sheet's DocCod and IsNew, and all lines are then saved in a
                // second call. This step runs only if the order save succeeded and the list is not
                // empty.
                m_COMMESSA.SchedaLavori.VociSchedaLavori = new VociSchedaLavori(this.m_VociCinquestelleSoloPredefinite);

                foreach (VoceSchedaLavori item in m_COMMESSA.SchedaLavori.VociSchedaLavori)
                {
                    if (item != null)
                    {
                        item.VocAliqIva = App.ThisApp.HandleData.IvaClienteOrOrdinaria.Aliquota;
                        item.OpeKey = 0;
                        item.IvaCod = App.ThisApp.HandleData.IvaClienteOrOrdinaria.IvaCod;
                        item.DocCod = m_COMMESSA.SchedaLavori.DocCod;
                        item.IsNew = true;
                    }
                }
                success_save = App.ThisApp.HandleData.SaveVociSchedaLavori(m_COMMESSA, false, this.ResultMessage);
            }

            // The operator assignment runs only when analytic differentiation and the terminal's
            // operator associations are both enabled, and only if every earlier step succeeded.
            if (success_save && App.ThisApp.HandleData.DifferenziazioneCorrente.IsDiffAnalitica && App.ThisApp.Terminale.AssociazioniTermOpeLavAbilitate)
            {
                success_save = App.ThisApp.AssignToOperaioPerTerminale(NuovaLavorazione, this.ResultMessage);
            }

            if (success_save)
            {
                // Only a saved order joins the app's list of orders to work on; the stamp-start
                // flag records which OK button was used.
                App.ThisApp.CommesseDaLav.Add(NuovaLavorazione);
                this.IsOkTimbraInizioClick = (Btn.Name == "BTN_OK_TIMBRA_INIZIO");
            }
            else
            {
                // Ensures the caller always has some message to show when the result is false.
                if (this.ResultMessage.Length == 0)
                { this.ResultMessage.Append(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_MEM_FAILED); }
            }

            this.DialogResult = success_save;
        }

        private void CB_TIPOLAV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCbRepartiData();
        }

        private void CB_REPARTI_Loaded(object sender, RoutedEventArgs e)
        {
            SetCbRepartiData();
        }

        private ItemBaseList m_VEICOLI = new ItemBaseList();

        /// <summary>
        /// Only editing keys count: space, backspace, cancel, delete, the D0 to Z key range and the
        /// numpad digits. Navigation keys leave the current vehicle alone. Any edit marks the
        /// vehicle as new and clears its description and enamel. The lookup runs only with at least
        /// 2 characters, and the popup opens only when it finds matches.
        /// </summary>
        private void TBOX_TARGA_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space                              //Space
                || e.Key == Key.Back
                || e.Key == Key.Cancel
                || e.Key == Key.Delete
                || ((e.Key >= Key.D0) && (e.Key <= Key.Z))    //0 ... Z
                || ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)))
            {
                m_COMMESSA.Veicolo.IsNew = true;
                m_VEICOLI.Clear();
                this.TBOX_VEI_DESCR.Text = string.Empty;
                this.CB_TIPO_SMALTO.SelectedIndex = -1;

                if (this.TBOX_TARGA.Text.Length > 1)
                {
                    App.ThisApp.HandleData.LoadVeicoli(this.TBOX_TARGA.Text, m_VEICOLI, this.ResultMessage);
                }

                if (m_VEICOLI.Count > 0)
                {
                    this.LB_VEICOLI.DataContext = m_VEICOLI;
                }

                this.POPUP_VEICOLI.IsOpen = m_VEICOLI.Count > 0;
            }
        }

        private ItemBaseList m_CLIENTI = new ItemBaseList();
        /// <summary>
        /// Same pattern as the plate box: an editing key drops any lock flag, marks the customer as
        /// new and clears name and phone numbers. With 2 or more characters the matching customers
        /// are loaded, and the popup shows only when some are found.
        /// </summary>
        private void TBOX_CLI_COGNOME_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space                              //Space
                || e.Key == Key.Back
                || e.Key == Key.Cancel
                || e.Key == Key.Delete
                || ((e.Key >= Key.D0) && (e.Key <= Key.Z))    //0 ... Z
                || ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)))
            {
                m_COMMESSA.Cliente.IsLockedByAnotherUser = false;
                m_COMMESSA.Cliente.IsNew = true;
                this.TBOX_CLI_NOME.Text = string.Empty;
                this.TBOX_CLI_TEL.Text = string.Empty;
                this.TBOX_CLI_CELL.Text = string.Empty;
                m_CLIENTI.Clear();

                if (this.TBOX_CLI_COGNOME.Text.Length > 1)
                {
                    App.ThisApp.HandleData.LoadClienti(this.TBOX_CLI_COGNOME.Text, m_CLIENTI, this.ResultMessage, false);
                }

                if (m_CLIENTI.Count > 0)
                {
                    this.LB_CLIENTI.DataContext = m_CLIENTI;
                }

                this.POPUP_CLIENTI.IsOpen = m_CLIENTI.Count > 0;
            }
        }

        private void LB_VEICOLI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            Veicolo2 sel = this.LB_VEICOLI.SelectedItem as Veicolo2;
            // Picking the vehicle already in the order does nothing. Otherwise the stored vehicle
            // and its own customer both replace the current ones, marked as not new, and the
            // customer's lock state is checked.
            if (sel != null && !m_COMMESSA.Veicolo.Equals(sel))
            {
                this.POPUP_VEICOLI.IsOpen = false;
                m_COMMESSA.Veicolo = sel;
                m_COMMESSA.Veicolo.IsNew = false;
                m_COMMESSA.Cliente = sel.Cliente;
                m_COMMESSA.Cliente.IsNew = false;

                BLL.Instance.CheckClienteLockedByAnotherUser(m_COMMESSA.Cliente);
            }
        }

        private void LB_CLIENTI_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            Cliente2 sel = this.LB_CLIENTI.SelectedItem as Cliente2;
            if (sel != null)
            {
                this.POPUP_CLIENTI.IsOpen = false;
                m_COMMESSA.Cliente.IsNew = false;
                m_COMMESSA.Veicolo.Cliente = sel;
                m_COMMESSA.Cliente = sel;

                BLL.Instance.CheckClienteLockedByAnotherUser(m_COMMESSA.Cliente);
            }
        }

        /// <summary>
        /// True while the cube combo shows the hint placed by a touch on an empty box.
        /// </summary>
        private bool m_bStartEnterCuboMText;
        private void CB_CUBOMGN_TouchUp(object sender, TouchEventArgs e)
        {
            if (this.CB_CUBOMGN.Text.Length == 0)
            {
                m_bStartEnterCuboMText = true;
                // If this hint is left untouched, OK recognises it and stores an empty cube.
                this.CB_CUBOMGN.Text = DRAROTEC.Touch.Resources.Properties.Resources.APPSTR_SEL_CUBOM_HINT;
            }
        }

        private void CB_CUBOMGN_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // PreviewTextInput fires before the character is inserted, so clearing the hint here
            // leaves only the typed character in the box.
            if (m_bStartEnterCuboMText)
            {
                m_bStartEnterCuboMText = false;
                this.CB_CUBOMGN.Text = string.Empty;
            }
        }

        // Questa lista deve contenere solo le voci predefinite dello smalto selezionato
        // LE ALTRE VOCI devono essere eliminate
        private List<VocePredefinita> m_VociCinquestelleSoloPredefinite;
    }
}
