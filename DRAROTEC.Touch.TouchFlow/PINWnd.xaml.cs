using System;
using System.Configuration.Assemblies;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DRAROTEC;
using DRAROTEC.Data;
using DRAROTEC.Windows;
using DRAROTEC.Touch;
using UserControls = DRAROTEC.Touch.Windows.Controls.UserControls;

namespace DRAROTEC.Touch.TouchFlow
{
	public partial class PINWnd : BaseWindow
	{
		#region Local Variables
		private double m_dScalingFactor;
		private string m_sOpePIN;
		private string InputPIN { get; set; }
		#endregion Local Variables

		public PINWnd(double dScalingFactor, string sOpePIN)
		{
			this.InitializeComponent();

			ScalingFactor = dScalingFactor;

			// Salva il PIN dell'operatore
			m_sOpePIN = sOpePIN;

			// Azzera il PIN immesso
			InputPIN = string.Empty;

			this.DataContext = this;

			// per la gestione degli eventi di pressione del pulsante OK o ANNULLA
			this.AddHandler(UserControls.OurCmdButton.CmdBtnClickEvent, new RoutedEventHandler(this.OnCmdBtnClick));

			// Setta l'elemento principale della finestra sul quale far comparire il MsgBox
			OURMESSAGEBOX.SetMainLayoutContainer(MAIN_LAYOUT_CONTAINER);
		}

		#region Public Properties
		public double ScalingFactor
		{
			get
			{
				return m_dScalingFactor;
			}
			set
			{
				if (m_dScalingFactor != value)
				{
					m_dScalingFactor = value;
				}
			}
		}
		#endregion Public Properties

		/// <summary>
		/// Chiude la finestra se il PIN è corretto
		/// </summary>
		private void TBOX_PIN_PasswordChanged(object sender, RoutedEventArgs e)
		{
			// recupera il PIN immesso
			InputPIN = TBOX_PIN.Password;
			// Setting DialogResult closes the dialog, so a match closes it while typing without
			// pressing OK. WPF allows this only when the window was opened with ShowDialog.
			if (InputPIN == m_sOpePIN)
			{
				// Chiude la finestra
				DialogResult = true;
			}
		}

		/// <summary>
		/// Gestisce la pressione del pulsante OK/Annulla
		/// </summary>
		private void OnCmdBtnClick(object sender, RoutedEventArgs e)
		{
			if (!(e.OriginalSource is UserControls.OurCmdButton))
			{
				return;
			}

			UserControls.OurCmdButton objCmdButton = (e.OriginalSource) as UserControls.OurCmdButton;

			if (objCmdButton.Name != "BTN_OK" &&
					objCmdButton.Name != "BTN_ANNULLA")
			{
				return;
			}

			// Only OK and Cancel clicks are marked handled; other button clicks keep routing.
			e.Handled = true;

			if (objCmdButton.Name.Equals("BTN_ANNULLA"))
			{
				DialogResult = false;
				return;
			}

			// InputPIN mirrors the box through PasswordChanged and starts empty, so OK before any
			// typing is checked against an empty PIN.
			if (InputPIN != m_sOpePIN)
			{
				// Mostra un messaggio di errore 
				OURMESSAGEBOX.Show(DRAROTEC.Touch.Resources.Properties.Resources.USRMSGTXT_PIN_ERRATO.ToHTMLColoredLabel(App.ThisApp.ErrorTextColorName), MessageBoxButton.OK);

				// Clearing the box raises PasswordChanged, which resets InputPIN to empty, so the
				// next check never sees the rejected PIN.
				TBOX_PIN.Password = string.Empty;
				FocusManager.SetFocusedElement(this, TBOX_PIN);
				return;
			}

			DialogResult = true;
		}
	}
}
