/*
 * Collects chosen photo paths in a list shown by LB_FOTO and, on BTN_ASSEGNA, adds them to the job
 * selected in LB_COMMESSE and saves them through BLL. Every button goes through the one
 * CmdBtnClick handler, switched on the button's name. A single StringBuilder carries the lock,
 * load and save messages and becomes the text of the final message box.
 */
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Media;
using DRAROTEC.Touch.Data;
using DRAROTEC.Touch.Windows.Controls.UserControls;
using DRAROTEC.Windows;

namespace DRAROTEC.Touch.Windows
{
    /// <summary>
    /// Assigns photo files to a job of the list: the job is locked, the photos are added to it and
    /// saved at once (copied into its photo folder and recorded in table Fotografie), and the lock
    /// is released.
    /// </summary>
    public partial class FotoManagerWindow : BaseWindow
    {
        private readonly HandleData m_HandleData;
        /// <summary>
        /// The chosen paths. Choosing again adds to them, duplicates included, and they are cleared
        /// only after a save that leaves no message.
        /// </summary>
        private readonly ObservableCollection<string> m_lstFoto = new ObservableCollection<string>();

        public FotoManagerWindow(HandleData hd, double dScalingFactor)
        {
            InitializeComponent();

            m_HandleData = hd;
            LayoutRoot.LayoutTransform = new ScaleTransform(dScalingFactor, dScalingFactor);
            LB_FOTO.ItemsSource = m_lstFoto;

            // Catches the bubbling CmdBtnClick of every OurCmdButton in the window, so the handler
            // below serves them all.
            AddHandler(OurCmdButton.CmdBtnClickEvent, new RoutedEventHandler(OnCmdBtnClick));
            OURMESSAGEBOX.SetMainLayoutContainer(MAIN_LAYOUT_CONTAINER);
        }

        /// <summary>The jobs the photos can be assigned to.</summary>
        public Commesse Commesse
        {
            get { return LB_COMMESSE.ItemsSource as Commesse; }
            set { LB_COMMESSE.ItemsSource = value; }
        }

        private async void OnCmdBtnClick(object sender, RoutedEventArgs e)
        {
            OurCmdButton btn = e.OriginalSource as OurCmdButton;
            if (btn == null)
            {
                return;
            }
            e.Handled = true;

            switch (btn.Name)
            {
                case "BTN_SCEGLI_FOTO":
                    foreach (string strFile in FotoFiles.Choose(this, "Scegli foto"))
                    {
                        m_lstFoto.Add(strFile);
                    }
                    break;

                case "BTN_ASSEGNA":
                    Commessa cm = LB_COMMESSE.SelectedItem as Commessa;
                    // A job and at least one photo are both needed; nothing is locked until both
                    // are there.
                    if (cm == null || m_lstFoto.Count == 0)
                    {
                        OURMESSAGEBOX.Show("Scegliere le foto e la lavorazione a cui assegnarle.", MessageBoxButton.OK);
                        return;
                    }
                    StringBuilder sbResMsg = new StringBuilder();
                    if (!BLL.Instance.LockPratica(cm, sbResMsg))
                    {
                        OURMESSAGEBOX.Show(sbResMsg.ToString(), MessageBoxButton.OK);
                        return;
                    }
                    // The job's list is read afresh so that only these photos are saved.
                    if (m_HandleData.LoadFotografie(cm, sbResMsg))
                    {
                        foreach (string strFile in m_lstFoto)
                        {
                            cm.Fotografie.Add(new Foto { PercorsoFile = strFile, IsNew = true });
                        }
                        // The content stays disabled while the save is awaited, so no second click
                        // can start another assignment.
                        MAIN_LAYOUT_CONTAINER.IsEnabled = false;
                        await BLL.Instance.DoSaveFotoAsync(cm, sbResMsg, true);
                        MAIN_LAYOUT_CONTAINER.IsEnabled = true;
                        // An empty message means the save went well: the list is emptied and the
                        // success text is shown. Otherwise the save's own message is shown and the
                        // photos stay for another try.
                        if (sbResMsg.Length == 0)
                        {
                            m_lstFoto.Clear();
                            sbResMsg.Append("Le foto sono state assegnate alla lavorazione.");
                        }
                    }
                    else
                    {
                        // The job's photos could not be read, so the lock taken above is released
                        // and the load's message is shown.
                        BLL.Instance.UnlockPratica(cm);
                    }
                    OURMESSAGEBOX.Show(sbResMsg.ToString(), MessageBoxButton.OK);
                    break;

                case "BTN_CHIUDI":
                    DialogResult = true;
                    break;
            }
        }
    }
}
