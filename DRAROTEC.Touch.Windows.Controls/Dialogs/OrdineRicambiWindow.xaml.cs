using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using DRAROTEC.Touch.Data;
using DRAROTEC.Touch.Windows.Controls.UserControls;
using DRAROTEC.Windows;

namespace DRAROTEC.Touch.Windows
{
    /// <summary>
    /// The spare-parts order of a job (table OrdiniRicambi): the parts ordered and how many have
    /// arrived. The worker records arrivals (or adds a part); OK saves the rows, and the caller
    /// then works out the job's order state from them.
    /// </summary>
    public partial class OrdineRicambiWindow : BaseWindow
    {
        private readonly HandleData m_HandleData;
        private readonly Commessa m_Commessa;
        private readonly OrdineRicambi m_Ordine = new OrdineRicambi();

        /// <param name="bVisualizzaPrezzi">The order rows carry no prices, so there is nothing it hides.</param>
        public OrdineRicambiWindow(HandleData hd, Commessa commessa, double dScalingFactor, bool bVisualizzaPrezzi)
        {
            InitializeComponent();

            m_HandleData = hd;
            m_Commessa = commessa;
            LayoutRoot.LayoutTransform = new ScaleTransform(dScalingFactor, dScalingFactor);
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            DataContext = commessa;
            DG_RICAMBI.ItemsSource = m_Ordine;

            AddHandler(OurCmdButton.CmdBtnClickEvent, new RoutedEventHandler(OnCmdBtnClick));
            OURMESSAGEBOX.SetMainLayoutContainer(MAIN_LAYOUT_CONTAINER);
        }

        /// <summary>Loads the order's rows; false, with the reason in ResultMessage, when the window has nothing to show.</summary>
        public bool PreLoadData()
        {
            if (m_Commessa.PraCod.Length == 0)
            {
                ResultMessage.Append("La lavorazione non ha una pratica: non ha un ordine ricambi.");
                return false;
            }
            return m_HandleData.LoadOrdineRicambi(m_Commessa, m_Ordine, ResultMessage);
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
                case "BTN_NUOVO":
                    DG_RICAMBI.CommitEdit(DataGridEditingUnit.Row, true);
                    RicambioOrdinato ro = new RicambioOrdinato { Quantita = 1, IsNew = true };
                    m_Ordine.Add(ro);
                    DG_RICAMBI.SelectedItem = ro;
                    DG_RICAMBI.ScrollIntoView(ro);
                    break;

                case "BTN_RICEVUTO":
                    if (DG_RICAMBI.SelectedItem is RicambioOrdinato sel)
                    {
                        DG_RICAMBI.CommitEdit(DataGridEditingUnit.Row, true);
                        sel.QuantitaRicevuta = sel.Quantita;
                    }
                    break;

                case "BTN_OK":
                    if (!DG_RICAMBI.CommitEdit(DataGridEditingUnit.Row, true))
                    {
                        OURMESSAGEBOX.Show("Correggere i valori evidenziati.", MessageBoxButton.OK);
                        return;
                    }
                    DialogResult = m_HandleData.SaveOrdineRicambi(m_Commessa, m_Ordine, ResultMessage);
                    break;

                case "BTN_ANNULLA":
                    DG_RICAMBI.CancelEdit(DataGridEditingUnit.Row);
                    DialogResult = false;
                    break;
            }
        }
    }
}
