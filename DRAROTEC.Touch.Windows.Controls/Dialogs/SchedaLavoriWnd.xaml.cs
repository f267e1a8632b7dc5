using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DRAROTEC.Touch.Data;
using DRAROTEC.Touch.Windows.Controls.UserControls;
using DRAROTEC.Windows;

namespace DRAROTEC.Touch.Windows
{
    /// <summary>
    /// The work sheet of a job: its vehicle and its rows, editable when the job may be changed.
    /// The changes stay in the job (rows added, changed, taken out; the vehicle on OK); the caller
    /// saves them when the dialog closes with true.
    /// </summary>
    public partial class SchedaLavoriWnd : BaseWindow
    {
        private readonly HandleData m_HandleData;
        private readonly bool m_bEditable;

        /// <param name="bSoloVociOperaio">Only the rows of the selected worker are shown (new rows are his).</param>
        /// <param name="bConTimbraInizio">Offers the button that closes the sheet and starts work on the job.</param>
        public SchedaLavoriWnd(HandleData hd, Commessa commessa, bool bEditable, double dScalingFactor, bool bVisualizzaPrezzi, bool bSoloVociOperaio, bool bConTimbraInizio)
        {
            InitializeComponent();

            m_HandleData = hd;
            m_bEditable = bEditable;
            Commessa = commessa;
            LayoutRoot.LayoutTransform = new ScaleTransform(dScalingFactor, dScalingFactor);
            // Quantities and prices are typed and shown the Italian way (decimal comma).
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            DataContext = commessa;

            ListCollectionView view = new ListCollectionView(commessa.SchedaLavori.VociSchedaLavori);
            if (bSoloVociOperaio)
            {
                int iOpeKey = hd.SelectedData.Operaio.OpeKey;
                view.Filter = o => ((VoceSchedaLavori)o).OpeKey == iOpeKey;
            }
            DG_VOCI.ItemsSource = view;
            DG_VOCI.IsReadOnly = !bEditable;
            TBOX_TARGA.IsReadOnly = TBOX_VEI_DESCR.IsReadOnly = TBOX_COLORE.IsReadOnly = !bEditable;
            BTN_NUOVA_VOCE.IsEnabled = BTN_ELIMINA_VOCE.IsEnabled = bEditable;
            COL_PREZZO.Visibility = bVisualizzaPrezzi ? Visibility.Visible : Visibility.Collapsed;
            BTN_OK_TIMBRA_INIZIO.Visibility = bConTimbraInizio ? Visibility.Visible : Visibility.Collapsed;
            if (bEditable)
            {
                // New rows take the customer's VAT rate, or the ordinary one.
                hd.SetIvaCliente(commessa.Cliente);
            }

            AddHandler(OurCmdButton.CmdBtnClickEvent, new RoutedEventHandler(OnCmdBtnClick));
            OURMESSAGEBOX.SetMainLayoutContainer(MAIN_LAYOUT_CONTAINER);
        }

        public Commessa Commessa { get; }

        /// <summary>True when the sheet was closed with the button that also starts work on the job.</summary>
        public bool OperatoreTimbraAncheInizioLavoro { get; private set; }

        public StringBuilder GetResMsg()
        {
            return ResultMessage;
        }

        private void OnCmdBtnClick(object sender, RoutedEventArgs e)
        {
            OurCmdButton btn = e.OriginalSource as OurCmdButton;
            if (btn == null)
            {
                return;
            }
            e.Handled = true;

            switch (btn.Name)
            {
                case "BTN_NUOVA_VOCE":
                    DG_VOCI.CommitEdit(DataGridEditingUnit.Row, true);
                    VoceSchedaLavori voce = new VoceSchedaLavori
                    {
                        DocCod = Commessa.SchedaLavori.DocCod,
                        VocAliqIva = m_HandleData.IvaClienteOrOrdinaria.Aliquota,
                        IvaCod = m_HandleData.IvaClienteOrOrdinaria.IvaCod,
                        OpeKey = m_HandleData.SelectedData.Operaio.OpeKey,
                        Quantita = 1,
                        IsNew = true
                    };
                    Commessa.SchedaLavori.VociSchedaLavori.Add(voce);
                    DG_VOCI.SelectedItem = voce;
                    DG_VOCI.ScrollIntoView(voce);
                    break;

                case "BTN_ELIMINA_VOCE":
                    if (DG_VOCI.SelectedItem is VoceSchedaLavori sel)
                    {
                        DG_VOCI.CancelEdit(DataGridEditingUnit.Row);
                        Commessa.SchedaLavori.VociSchedaLavori.Remove(sel);
                    }
                    break;

                case "BTN_OK_TIMBRA_INIZIO":
                case "BTN_OK":
                    if (!DG_VOCI.CommitEdit(DataGridEditingUnit.Row, true))
                    {
                        OURMESSAGEBOX.Show("Correggere i valori evidenziati.", MessageBoxButton.OK);
                        return;
                    }
                    if (m_bEditable)
                    {
                        TBOX_TARGA.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                        TBOX_VEI_DESCR.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                        TBOX_COLORE.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                    }
                    OperatoreTimbraAncheInizioLavoro = btn.Name == "BTN_OK_TIMBRA_INIZIO";
                    DialogResult = true;
                    break;

                case "BTN_ANNULLA":
                    DG_VOCI.CancelEdit(DataGridEditingUnit.Row);
                    DialogResult = false;
                    break;
            }
        }
    }
}
