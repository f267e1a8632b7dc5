using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace DRAROTEC.Touch.Windows.Controls.UserControls
{
    /// <summary>
    /// The touch programs' message box, drawn over the window: it shows the small HTML of the
    /// messages (HtmlMessageText) or plain text, keeps the window's layout container disabled while
    /// open and, like MessageBox.Show, returns the button pressed. Shown without buttons (a value
    /// outside MessageBoxButton) it is a wait box: Show returns None at once and Hide closes it.
    /// With TimerOperazioniAbilitato an unanswered box closes by itself after a while with the
    /// answer that changes nothing (OK, No or Cancel).
    /// </summary>
    public partial class OurMessageBox : UserControl
    {
        private const int DURATA_MAX_ATTESA_SEC = 60;

        /// <summary>A box waiting for its answer.</summary>
        private sealed class Attesa
        {
            public DispatcherFrame Frame = new DispatcherFrame();
            public MessageBoxResult Risultato;
        }

        private UIElement m_MainLayoutContainer;
        private Attesa m_Attesa;
        private MessageBoxResult m_RisultatoNeutro;
        private readonly DispatcherTimer m_Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(DURATA_MAX_ATTESA_SEC) };

        public OurMessageBox()
        {
            InitializeComponent();
            m_Timer.Tick += (s, e) => Chiudi(m_RisultatoNeutro);
        }

        public bool TimerOperazioniAbilitato { get; set; }

        /// <summary>The element disabled while the box is open (the window's content under the box).</summary>
        public void SetMainLayoutContainer(UIElement container)
        {
            m_MainLayoutContainer = container;
        }

        public MessageBoxResult Show(string strTesto, MessageBoxButton buttons)
        {
            // A box still waiting is answered with its neutral answer: the newer message replaces it.
            Chiudi(m_RisultatoNeutro);

            TXTBLK_TESTO.Inlines.Clear();
            foreach (HtmlMessageText.Segmento seg in HtmlMessageText.Parse(strTesto))
            {
                if (seg.IsLineBreak)
                {
                    TXTBLK_TESTO.Inlines.Add(new LineBreak());
                    continue;
                }
                Run run = new Run(seg.Testo);
                Brush brush = Pennello(seg.Colore);
                if (brush != null)
                {
                    run.Foreground = brush;
                }
                TXTBLK_TESTO.Inlines.Add(run);
            }

            SP_BOTTONI.Children.Clear();
            switch (buttons)
            {
                case MessageBoxButton.OK:
                    AggiungiBottone("OK", MessageBoxResult.OK);
                    m_RisultatoNeutro = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    AggiungiBottone("OK", MessageBoxResult.OK);
                    AggiungiBottone("Annulla", MessageBoxResult.Cancel);
                    m_RisultatoNeutro = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    AggiungiBottone("Sì", MessageBoxResult.Yes);
                    AggiungiBottone("No", MessageBoxResult.No);
                    m_RisultatoNeutro = MessageBoxResult.No;
                    break;
                case MessageBoxButton.YesNoCancel:
                    AggiungiBottone("Sì", MessageBoxResult.Yes);
                    AggiungiBottone("No", MessageBoxResult.No);
                    AggiungiBottone("Annulla", MessageBoxResult.Cancel);
                    m_RisultatoNeutro = MessageBoxResult.Cancel;
                    break;
                default:
                    m_RisultatoNeutro = MessageBoxResult.None;
                    break;
            }

            Visibility = Visibility.Visible;
            if (m_MainLayoutContainer != null)
            {
                m_MainLayoutContainer.IsEnabled = false;
            }
            if (SP_BOTTONI.Children.Count == 0)
            {
                return MessageBoxResult.None;
            }

            Attesa attesa = new Attesa();
            m_Attesa = attesa;
            if (TimerOperazioniAbilitato)
            {
                m_Timer.Start();
            }
            Dispatcher.PushFrame(attesa.Frame);
            return attesa.Risultato;
        }

        /// <summary>Closes the box; one waiting for an answer gets its neutral answer.</summary>
        public void Hide()
        {
            Chiudi(m_RisultatoNeutro);
            Nascondi();
        }

        private void Chiudi(MessageBoxResult risultato)
        {
            m_Timer.Stop();
            if (m_Attesa != null)
            {
                m_Attesa.Risultato = risultato;
                m_Attesa.Frame.Continue = false;
                m_Attesa = null;
                Nascondi();
            }
        }

        private void Nascondi()
        {
            Visibility = Visibility.Collapsed;
            if (m_MainLayoutContainer != null)
            {
                m_MainLayoutContainer.IsEnabled = true;
            }
        }

        private void AggiungiBottone(string strTesto, MessageBoxResult risultato)
        {
            Button btn = new Button { Content = strTesto, MinWidth = 120, MinHeight = 50, Margin = new Thickness(8, 0, 8, 0), FontSize = 20 };
            btn.Click += (s, e) =>
            {
                e.Handled = true;
                Chiudi(risultato);
            };
            SP_BOTTONI.Children.Add(btn);
        }

        private static Brush Pennello(string strColore)
        {
            if (string.IsNullOrEmpty(strColore))
            {
                return null;
            }
            try
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(strColore));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
