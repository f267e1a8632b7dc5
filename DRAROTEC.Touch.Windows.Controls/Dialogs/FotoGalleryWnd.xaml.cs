using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DRAROTEC.Touch.Data;
using DRAROTEC.Touch.Windows.Controls.UserControls;
using DRAROTEC.Windows;

namespace DRAROTEC.Touch.Windows
{
    /// <summary>
    /// The photos of a job (table Fotografie). With the job locked, photos can be added (from
    /// files) and deleted; the changes stay in the job's Fotografie for the caller, which saves
    /// them on true (BLL.DoSaveFotoAsync) or drops them on false (BLL.CleanUpFoto). Aggiorna
    /// closes the gallery asking to be opened again (LiveAgain), which reloads the photos.
    /// </summary>
    public partial class FotoGalleryWnd : BaseWindow
    {
        private readonly Commessa m_Commessa;
        private readonly ListCollectionView m_View;

        public FotoGalleryWnd(HandleData hd, Commessa commessa, double dScalingFactor)
        {
            InitializeComponent();

            m_Commessa = commessa;
            LayoutRoot.LayoutTransform = new ScaleTransform(dScalingFactor, dScalingFactor);
            DataContext = commessa;

            HasErrorsOnInit = !hd.LoadFotografie(commessa, ResultMessage);
            if (!HasErrorsOnInit)
            {
                // A job held by another user, or a lock that failed, leaves the photos to look at only.
                StringBuilder sbLock = new StringBuilder();
                bool bEditable = BLL.Instance.LockPratica(commessa, sbLock);
                TXTBLK_AVVISI.Text = sbLock.ToString();
                BTN_AGGIUNGI.IsEnabled = BTN_ELIMINA.IsEnabled = bEditable;
            }

            m_View = new ListCollectionView(commessa.Fotografie) { Filter = o => !((Foto)o).IsDeleted };
            LB_FOTO.ItemsSource = m_View;

            AddHandler(OurCmdButton.CmdBtnClickEvent, new RoutedEventHandler(OnCmdBtnClick));
            OURMESSAGEBOX.SetMainLayoutContainer(MAIN_LAYOUT_CONTAINER);
        }

        /// <summary>True when the gallery closed to be opened again.</summary>
        public bool LiveAgain { get; private set; }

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
                case "BTN_AGGIUNGI":
                    foreach (string strFile in FotoFiles.Choose(this, "Aggiungi foto"))
                    {
                        m_Commessa.Fotografie.Add(new Foto { PercorsoFile = strFile, IsNew = true });
                    }
                    break;

                case "BTN_ELIMINA":
                    if (LB_FOTO.SelectedItem is Foto foto)
                    {
                        foto.IsDeleted = true;
                        m_View.Refresh();
                    }
                    break;

                case "BTN_AGGIORNA":
                    LiveAgain = true;
                    Close();
                    break;

                case "BTN_OK":
                    DialogResult = true;
                    break;

                case "BTN_ANNULLA":
                    DialogResult = false;
                    break;
            }
        }
    }
}
