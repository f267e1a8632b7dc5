/*
 * Runs the start-up, shutdown and shared state of a WPF touch terminal application. OnStartup
 * refreshes the exe configuration through an external updater, keeps a single instance per user,
 * and can relaunch itself elevated when the on-screen keyboard is enabled. It then loads the INI
 * settings, creates or converts the touch database, syncs the terminal record with the INI,
 * applies the skin and only then sets the main window to open. The terminal, the data handler and
 * the job lists live in fields that other windows reach through ThisApp. Other public methods
 * cover the second database, the licence check and job loading, and OnExit writes the INI back and
 * closes the connections.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DRAROTEC.Common.PInvoke;
using DRAROTEC.Common.Sys;
using DRAROTEC.Touch.Managers.AppDrarotecProtection;
using DRAROTEC.Touch.Managers.FileSystemIO;
using DRAROTEC.Touch.SafeNetSuperPro;
using DRAROTEC.Touch.TouchFlow;
using DRAROTEC.Touch.Windows;
using AppResources = DRAROTEC.Touch.Resources.Properties.Resources;

namespace DRAROTEC.Touch.TouchFlow;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : System.Windows.Application
{
	/// <summary>
	/// Command-line switches; ReadStartupArguments matches an argument's name part against these
	/// member names.
	/// </summary>
	private enum ValidCmdLnArgs
	{
		/// <summary>
		/// Result for any argument whose name matches no member.
		/// </summary>
		NonValido = -1,
		/// <summary>
		/// Default value of m_MainArg when no Log or LogSuperPro switch was given.
		/// </summary>
		NonImpostato = 0,
		Log = 1,
		LogSuperPro = 2
	}

	/// <summary>
	/// The process exit codes: a normal exit, or a failed start (a startup step or the licence check).
	/// </summary>
	public enum EAppExitCode
	{
		EXIT_CODE_NORMAL = 0,
		/// <summary>
		/// OnStartup shuts down with this code whenever a start-up step leaves its result false.
		/// </summary>
		EXIT_CODE_INITCOMPILE_ERROR = 1
	}

	/// <summary>
	/// Holds the last Log or LogSuperPro switch read from the command line; IsViewLogMode and
	/// IsLogSuperProMode read it.
	/// </summary>
	private ValidCmdLnArgs m_MainArg;

	/// <summary>
	/// Hidden 5x5 window that OnStartup shows so start-up message boxes have an owner before the
	/// main window exists; CloseFakeWindow closes it.
	/// </summary>
	private Window m_wndFAKE = new Window();

	/// <summary>
	/// Set true only when the full LoadINI reaches its end; OnExit writes the INI and closes
	/// connections only when it is true.
	/// </summary>
	private bool m_bLoadINI_OK;

	/// <summary>
	/// Created once by the first LoadINI call and reused by every later read and write of the INI.
	/// </summary>
	private DRAROTEC.Touch.Managers.FileSystemIO.FileINI m_ThisAppIniFile;

	/// <summary>
	/// Current terminal settings, filled from the INI and then from the database record; most
	/// settings properties below read or write it.
	/// </summary>
	public DRAROTEC.Touch.Data.Terminale m_TERMINALE;

	private DRAROTEC.Touch.Data.HandleData m_HANDLE_DATA;

	private DRAROTEC.Touch.Data.Commesse m_COMMESSE_INLAV;

	private DRAROTEC.Touch.Data.Commesse m_COMMESSE_DALAV;

	private DRAROTEC.Touch.Data.Operai m_OPERAI;

	/// <summary>
	/// Stays true until LoadINI finds an empty connection-string entry, which turns off every
	/// touch-database step at start-up.
	/// </summary>
	private bool m_bUsaDbTouchFlow = true;

	/// <summary>
	/// Starts at the fixed internal row limit; LoadINI replaces it when the INI has a non-empty
	/// entry.
	/// </summary>
	private int m_iMaxRowLoadedResultSet = DRAROTEC.Touch.Data.HandleData.MaxRowLoadedResultSetInternalFixed;

	/// <summary>
	/// Overwritten early in OnStartup with the real OS check, before anything reads it.
	/// </summary>
	private bool m_bIsRunningOnWindows8OrGreater = true;

	private bool m_bIsKeyboardPresent;

	public bool IsRunningOnWindows8OrGreater
	{
		get
		{
			return m_bIsRunningOnWindows8OrGreater;
		}
		set
		{
			m_bIsRunningOnWindows8OrGreater = value;
		}
	}

	public bool IsKeyboardPresent
	{
		get
		{
			return m_bIsKeyboardPresent;
		}
		set
		{
			m_bIsKeyboardPresent = value;
		}
	}

	/// <summary>
	/// Null if the running Application is not an App.
	/// </summary>
	public static App ThisApp => Application.Current as App;

	public static MainWnd ThisAppMainWnd
	{
		get
		{
			MainWnd result = null;
			// Returns null whenever the main window is not yet a MainWnd, for example during
			// OnStartup, so callers such as the exception handlers may pass a null owner.
			if (ThisApp.MainWindow is MainWnd)
			{
				result = ThisApp.MainWindow as MainWnd;
			}
			return result;
		}
	}

	public Guid AppGuid
	{
		get
		{
			// Reads the GUID of the entry assembly; LoadINI and SaveINI pass it to get the INI
			// file name.
			object[] customAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), inherit: false);
			Guid result = Guid.Empty;
			if (customAttributes.Length != 0)
			{
				// A missing attribute or unparsable text leaves Guid.Empty.
				Guid.TryParse((customAttributes[0] as GuidAttribute).Value, out result);
			}
			return result;
		}
	}

	public string AssemblyTitle
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), inherit: false);
			if (customAttributes.Length != 0)
			{
				AssemblyTitleAttribute assemblyTitleAttribute = (AssemblyTitleAttribute)customAttributes[0];
				// An empty title falls back to the file name without extension, e.g. a code base
				// ending in "App.exe" gives "App".
				if (assemblyTitleAttribute.Title != "")
				{
					return assemblyTitleAttribute.Title;
				}
			}
			return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
		}
	}

	public Version AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version;

	public string AssemblyDescription
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
		}
	}

	public string AssemblyProduct
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyProductAttribute)customAttributes[0]).Product;
		}
	}

	public string EncDecAssemblyProductKey => "utadiappu";

	public string EncodedAssemblyProduct
	{
		get
		{
			// Returns these ten bytes as ASCII text.
			byte[] bytes = new byte[10] { 33, 27, 20, 7, 1, 39, 28, 31, 2, 84 };
			return new ASCIIEncoding().GetString(bytes);
		}
	}

	public string AssemblyCopyright
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
		}
	}

	public string AssemblyCompany
	{
		get
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyCompanyAttribute)customAttributes[0]).Company;
		}
	}

	/// <summary>
	/// True only when the last recognised switch was Log; OnStartup then only shows the exception
	/// log and exits.
	/// </summary>
	public bool IsViewLogMode => m_MainArg == ValidCmdLnArgs.Log;

	public bool IsLogSuperProMode => m_MainArg == ValidCmdLnArgs.LogSuperPro;

	public bool IsModuloCinqueStelleAttivo => AppDrarotecProtection.Instance.IsModuloCinqueStelleAttivo;

	/// <summary>
	/// These three read m_TERMINALE, so they need the terminal created in OnStartup;
	/// ModalitaOperativa is set by LoadINI.
	/// </summary>
	public bool IsModalitaOperativaTF5Stelle => m_TERMINALE.IsModalitaOperativa5Stelle;

	public bool IsModalitaOperativaTF5TimeMachine => m_TERMINALE.IsModalitaOperativaTimeMachine;

	public bool IsModalitaOperativaEsterna => m_TERMINALE.IsModalitaOperativaEsterna;

	/// <summary>
	/// Both are constant false here.
	/// </summary>
	public bool IsModalitaOperativaTFM5Stelle => false;

	public bool IsModalitaOperativaTFManager => false;

	public DRAROTEC.Touch.Data.Terminale Terminale => m_TERMINALE;

	/// <summary>
	/// The database handler is reached through HandleData's static member, not through the
	/// m_HANDLE_DATA instance.
	/// </summary>
	public DRAROTEC.Touch.Data.HandleDB HandleDb => DRAROTEC.Touch.Data.HandleData.DbHandler;

	public DRAROTEC.Touch.Data.HandleData HandleData => m_HANDLE_DATA;

	public DRAROTEC.Touch.Data.Operai Operai
	{
		get
		{
			return m_OPERAI;
		}
		set
		{
			m_OPERAI = value;
		}
	}

	/// <summary>
	/// Needs m_HANDLE_DATA created by OnStartup first.
	/// </summary>
	public DRAROTEC.Touch.Data.SelectedData SelectedData => HandleData.SelectedData;

	public DRAROTEC.Touch.Data.Commesse CommesseInLav
	{
		get
		{
			// Created on first read using the terminal's default order, so m_TERMINALE must exist
			// by then.
			if (m_COMMESSE_INLAV == null)
			{
				m_COMMESSE_INLAV = new DRAROTEC.Touch.Data.Commesse(Terminale.GetDefaultOrderCommesse());
			}
			return m_COMMESSE_INLAV;
		}
		set
		{
			m_COMMESSE_INLAV = value;
		}
	}

	public DRAROTEC.Touch.Data.Commesse CommesseDaLav
	{
		get
		{
			return m_COMMESSE_DALAV;
		}
		set
		{
			m_COMMESSE_DALAV = value;
		}
	}

	public string ImportFromFileName { get; private set; }

	public string ExportToFileName { get; private set; }

	public bool FotoGalleryShowReflections
	{
		get
		{
			return m_TERMINALE.FotoGalleryShowReflections;
		}
		set
		{
			m_TERMINALE.FotoGalleryShowReflections = value;
		}
	}

	public bool TemaFotoGallerySoloConFoto
	{
		get
		{
			return m_TERMINALE.TemaFotoGallerySoloConFoto;
		}
		set
		{
			m_TERMINALE.TemaFotoGallerySoloConFoto = value;
		}
	}

	public int MaxRowLoadedResultSet
	{
		get
		{
			return m_iMaxRowLoadedResultSet;
		}
		set
		{
			m_iMaxRowLoadedResultSet = value;
		}
	}

	public bool IsVirtualKeyboardOnWindows8Enabled { get; set; }

	public string InfoLabelColorName { get; private set; }

	public string InfoTextColorName { get; private set; }

	public string ErrorTextColorName { get; private set; }

	public string MsgBoxTextColorName { get; private set; }

	/// <summary>
	/// Every exception is first written into the builder by ExceptionsLogManager. An
	/// ArgumentOutOfRangeException is then swallowed and the application goes on without a message;
	/// any other exception shows the built text, if any, and ends the process with code -1.
	/// </summary>
	private void AppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
	{
		StringBuilder stringBuilder = new StringBuilder();
		ExceptionsLogManager.ManageUnhandledExceptionOutput(e.Exception, stringBuilder);
		if (e.Exception is ArgumentOutOfRangeException)
		{
			e.Handled = true;
			return;
		}
		if (stringBuilder.Length > 0)
		{
			MessageBox.Show(ThisAppMainWnd, stringBuilder.ToString(), AssemblyProduct, MessageBoxButton.OK, MessageBoxImage.Exclamation);
		}
		// Marked handled before Environment.Exit so the dispatcher does not also process it.
		e.Handled = true;
		Environment.Exit(-1);
	}

	/// <summary>
	/// Handles exceptions from any thread; this event has no Handled flag, so it can only report
	/// the exception and cannot keep the process alive.
	/// </summary>
	private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
	{
		// Non-Exception objects are ignored.
		if (unhandledExceptionEventArgs.ExceptionObject is Exception)
		{
			Exception exception = unhandledExceptionEventArgs.ExceptionObject as Exception;
			StringBuilder stringBuilder = new StringBuilder();
			ExceptionsLogManager.ManageUnhandledExceptionOutput(exception, stringBuilder);
			if (stringBuilder.Length > 0)
			{
				MessageBox.Show(ThisAppMainWnd, stringBuilder.ToString(), AssemblyProduct, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}
	}

	protected override void OnStartup(StartupEventArgs e)
	{
		// Subscribed first so that failures in the later start-up steps are reported.
		AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
		bool bRes = false;
		StringBuilder stringBuilder = new StringBuilder();
		// Runs the external updater and waits for it; its messages stay in stringBuilder and are
		// shown with the other start-up messages.
		UpdateExeConfig(stringBuilder);
		// Makes ConfigurationManager re-read these sections from disk, since the updater may have
		// rewritten the config file.
		ConfigurationManager.RefreshSection("connectionStrings");
		ConfigurationManager.RefreshSection("appSettings");
		ConfigurationManager.RefreshSection("system.serviceModel");
		IsRunningOnWindows8OrGreater = SystemProcessUtility.IsRunningOnWindows8OrGreater();
		// Tiny, collapsed and borderless; it only serves as an owner for message boxes until
		// MainWnd opens.
		m_wndFAKE.Width = 5.0;
		m_wndFAKE.Height = 5.0;
		m_wndFAKE.Top = 0.0;
		m_wndFAKE.Left = 0.0;
		m_wndFAKE.Visibility = Visibility.Collapsed;
		m_wndFAKE.WindowState = WindowState.Normal;
		m_wndFAKE.WindowStyle = WindowStyle.None;
		m_wndFAKE.Show();
		// Class handlers fire for every TextBox in the application on touch, left click and focus,
		// so the virtual keyboard can appear for any text field.
		EventManager.RegisterClassHandler(typeof(TextBox), UIElement.TouchDownEvent, new RoutedEventHandler(OnGlobalTextBoxGotFocus), handledEventsToo: true);
		EventManager.RegisterClassHandler(typeof(TextBox), UIElement.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(OnGlobalTextBoxGotFocus), handledEventsToo: true);
		EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(OnGlobalTextBoxGotFocus), handledEventsToo: true);
		// ReadStartupArguments always returns true, so this branch depends only on the Log switch.
		if (ReadStartupArguments(e) && IsViewLogMode)
		{
			if (!ExceptionsLogManager.ViewExceptionLog(stringBuilder) && stringBuilder.Length > 0)
			{
				MessageBox.Show(m_wndFAKE, stringBuilder.ToString(), AssemblyProduct, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
			Application.Current.Shutdown((int)EAppExitCode.EXIT_CODE_NORMAL);
			return;
		}
		Process currentProcess = Process.GetCurrentProcess();
		// Other instances count only when they belong to the same owner string; two processes
		// whose owner lookup failed both read "NO OWNER" and count as the same owner.
		string processOwner = GetProcessOwner(currentProcess.Id);
		Process[] processesByName = Process.GetProcessesByName(currentProcess.ProcessName);
		if (processesByName.Length > 1)
		{
			foreach (Process process in processesByName)
			{
				string otherProcessOwner = GetProcessOwner(process.Id);
				if (process.Id != currentProcess.Id && processOwner == otherProcessOwner)
				{
					if (process.MainWindowHandle != IntPtr.Zero)
					{
						HandleRef hWnd = new HandleRef(null, process.MainWindowHandle);
						// ShowWindowAsync commands 3 and 5 are SW_MAXIMIZE and SW_SHOW, bringing
						// the running instance to the front before this one exits.
						PInvokeUser32.ShowWindowAsync(hWnd, 3);
						PInvokeUser32.ShowWindowAsync(hWnd, 5);
						PInvokeUser32.SetForegroundWindow(process.MainWindowHandle);
					}
					Application.Current.Shutdown((int)EAppExitCode.EXIT_CODE_NORMAL);
					return;
				}
			}
		}
		// Reads only the keyboard flag, because the elevation decision below must be taken before
		// the terminal and data objects are built.
		LoadINI(stringBuilder, bOnlyVirtualKbdSetting: true);
		if (IsVirtualKeyboardOnWindows8Enabled && IsRunningOnWindows8OrGreater)
		{
			string sAvoidLoopArg = AppResources.APPSTR_AVOID_LOOP_ARG;
			bool bRelaunchAsAdmin = true;
			// The marker argument is added by RunAsAdmin; seeing it means this is already the
			// relaunched copy, which stops an endless relaunch loop.
			if (e.Args.Length != 0)
			{
				foreach (string arg in e.Args)
				{
					if (arg == sAvoidLoopArg)
					{
						bRelaunchAsAdmin = false;
						break;
					}
				}
			}
			if (bRelaunchAsAdmin)
			{
				// Starts an elevated copy with the marker argument and ends this instance with a
				// normal exit code.
				SystemProcessUtility.RunAsAdmin(e.Args, sAvoidLoopArg, stringBuilder);
				Application.Current.Shutdown((int)EAppExitCode.EXIT_CODE_NORMAL);
				return;
			}
		}
		base.OnStartup(e);
		// Terminal and data handler must exist before the full LoadINI, which writes into
		// m_TERMINALE and HandleDb.
		m_TERMINALE = new DRAROTEC.Touch.Data.Terminale(false);
		m_HANDLE_DATA = new DRAROTEC.Touch.Data.HandleData(AssemblyProduct, AssemblyVersion.ToString());
		bRes = LoadINI(stringBuilder);
		HandleData.IsModalitaOperativaTFEsterna = IsModalitaOperativaEsterna;
		// Skipped when LoadINI failed or the INI has no connection string.
		if (bRes && m_bUsaDbTouchFlow)
		{
			bool exist = false;
			bRes = HandleDb.ExistTouchDb(ref exist, stringBuilder);
			if (bRes && !exist)
			{
				// Creation, initialisation and the first terminal record run in order and stop at
				// the first failure; the state is marked Creato only if all three succeed.
				bRes = HandleDb.CreaTouchDb(stringBuilder) && HandleDb.InitTouchDb(stringBuilder) && CreaNuovoTerminale(stringBuilder);
				if (bRes)
				{
					HandleDb.StatoTouchDb = DRAROTEC.Touch.Data.StatiDb.Creato;
				}
			}
			// An existing database is checked and converted silently; its result does not change
			// bRes.
			if (bRes & exist)
			{
				HandleDb.CheckAndConvertTouchDb(bSilent: true, m_wndFAKE, stringBuilder);
			}
			// In external mode a database failure is not fatal: messages are dropped and start-up
			// goes on.
			if (IsModalitaOperativaEsterna && !bRes)
			{
				stringBuilder.Length = 0;
				bRes = true;
			}
		}
		if (bRes)
		{
			if (m_bUsaDbTouchFlow)
			{
				HandleData.LoadTerminali(Terminale.IdTerminale, stringBuilder);
				bRes = GestioneImpostazioniTerminale(stringBuilder);
				// A limit of 5 seconds or less turns the operations timer off; e.g. 5 turns it off
				// and 6 keeps it.
				if (m_TERMINALE.DurataMaxInattivitaOperatoreInSecondi <= 5)
				{
					m_TERMINALE.TimerOperazioniAbilitato = false;
				}
				if (IsModalitaOperativaEsterna && !bRes)
				{
					stringBuilder.Length = 0;
					bRes = true;
				}
				HandleData.LoadDefaultOrderCommesse(out var OrdRecenti);
				Terminale.SetDefaultOrderCommesse(OrdRecenti);
				HandleData.LoadUIControlsState(stringBuilder);
				// Loads the general UI control state first and then the state stored for this
				// terminal's code.
				HandleData.LoadUIControlsState(stringBuilder, m_TERMINALE.TermCod);
			}
			// Only a non-default skin replaces the first merged resource dictionary.
			if (m_TERMINALE.SkinName != AppResources.APPSTR_SKIN_DEFENTRYVALUE)
			{
				bRes = LoadSkin(stringBuilder);
			}
			// Runs after the skin so that colours defined by the skin are picked up.
			LoadColorsForHTML();
		}
		// Messages are shown even when start-up succeeded, e.g. the notice that the mode was
		// switched to external.
		if (stringBuilder.Length > 0)
		{
			// On failure the collected messages are wrapped between the stop header and the
			// stop-application footer.
			if (!bRes)
			{
				string sMessages = stringBuilder.ToString();
				stringBuilder.Length = 0;
				stringBuilder.Append(AppResources.USRMSGTXT_STOP).AppendLine();
				stringBuilder.Append(sMessages).AppendLine();
				stringBuilder.Append(AppResources.USRMSGTXT_STOP_APP);
			}
			MessageBox.Show(m_wndFAKE, stringBuilder.ToString(), AssemblyProduct, MessageBoxButton.OK, MessageBoxImage.Exclamation);
		}
		if (bRes)
		{
			// Assigned only when every step succeeded, so MainWnd is never created after a failed
			// start-up.
			StartupUri = new Uri("Windows\\MainWnd.xaml", UriKind.Relative);
		}
		else
		{
			Application.Current.Shutdown((int)EAppExitCode.EXIT_CODE_INITCOMPILE_ERROR);
		}
	}

	internal void OnGlobalTextBoxGotFocus(object sender, RoutedEventArgs e)
	{
		// Works only when the keyboard option is on and the OS is Windows 8 or later; events
		// already handled elsewhere are ignored.
		if (!e.Handled && IsVirtualKeyboardOnWindows8Enabled && IsRunningOnWindows8OrGreater)
		{
			SystemProcessUtility.PopUpVirtualKeyboard();
			if (sender is TextBox)
			{
				(sender as TextBox).BringIntoView();
			}
		}
	}

	protected override void OnExit(ExitEventArgs e)
	{
		base.OnExit(e);
		StringBuilder stringBuilder = new StringBuilder();
		// Releases the software-key protection only when a suitable soft key was found, and
		// collects its error message.
		if (AppDrarotecProtection.Instance.SoftKeyIdonea)
		{
			AppDrarotecProtection.Instance.UnsubscribeSoftKeyProtection();
			stringBuilder.Append(AppDrarotecProtection.Instance.ErrorMessage);
		}
		if (m_bLoadINI_OK)
		{
			// Reloads the terminal record from the database first, so the INI gets the stored
			// values and not in-memory edits; nothing is written if that reload fails.
			SaveINI(bLoadFreshTermData: true, stringBuilder);
		}
		if (m_bLoadINI_OK && HandleData != null)
		{
			// Only when the INI loaded, because before that the connection strings were never set.
			HandleDb.CloseOltreDbConn(bForce: true);
			HandleDb.CloseTouchDbConn();
		}
		if (stringBuilder.Length > 0)
		{
			// Shown without an owner, since the windows are already closed at this point.
			MessageBox.Show(stringBuilder.ToString());
		}
	}

	private bool ReadStartupArguments(StartupEventArgs e)
	{
		// Each argument may be "name" or "name=value"; only the name is compared, e.g. "Log=1"
		// gives the name "Log" before capitalisation.
		if (e.Args.Length != 0)
		{
			foreach (string arg in e.Args)
			{
				string argName = string.Empty;
				int equalsIndex = arg.IndexOf('=');
				// Index 0 means the argument starts with '=', so the whole text is used as the
				// name.
				if (equalsIndex > 0)
				{
					argName = arg.Substring(0, equalsIndex).ToFirstCapitolLetter();
				}
				else
				{
					argName = arg.ToFirstCapitolLetter();
				}
				ValidCmdLnArgs validCmdLnArgs = ValidCmdLnArgs.NonValido;
				// An unknown name gives null and stays NonValido.
				object parsedArg = DRAROTEC.Common.Sys.Convert.StringToEnum(typeof(ValidCmdLnArgs), argName);
				if (parsedArg != null)
				{
					validCmdLnArgs = (ValidCmdLnArgs)parsedArg;
				}
				switch (validCmdLnArgs)
				{
				// Any other value, including NonValido and NonImpostato, is skipped without
				// changing m_MainArg; with several valid switches the last one wins.
				default:
					continue;
				case ValidCmdLnArgs.Log:
				case ValidCmdLnArgs.LogSuperPro:
					break;
				}
				m_MainArg = validCmdLnArgs;
			}
		}
		// Always true; callers cannot tell from it whether an argument was recognised.
		return true;
	}

	private bool LoadSkin(StringBuilder sbResMsg)
	{
		bool result = false;
		StringBuilder sbErrMsg = new StringBuilder();
		StringBuilder sbSkinPath = new StringBuilder();
		try
		{
			// Builds a relative pack path such as "Skins\SkinBlue.xaml" for the skin name "Blue".
			sbSkinPath.Append("Skins\\Skin").Append(m_TERMINALE.SkinName).Append(".xaml");
			Uri source = new Uri(sbSkinPath.ToString(), UriKind.Relative);
			// Removes the first merged dictionary before adding the new one; if this succeeds and
			// LoadComponent then fails, that dictionary is already gone when the default skin is
			// added below.
			base.Resources.MergedDictionaries.RemoveAt(0);
			base.Resources.MergedDictionaries.Add(Application.LoadComponent(source) as ResourceDictionary);
			result = true;
		}
		catch (ArgumentNullException ex)
		{
			sbErrMsg.Append(ex.Message);
		}
		catch (ArgumentOutOfRangeException ex)
		{
			sbErrMsg.Append(ex.Message);
		}
		catch (ArgumentException ex)
		{
			sbErrMsg.Append(ex.Message);
		}
		catch (UriFormatException ex)
		{
			sbErrMsg.Append(ex.Message);
		}
		catch (IOException ex)
		{
			sbErrMsg.Append(ex.Message);
		}
		if (!result)
		{
			// Puts the failure header first and replaces the placeholder with the skin name that
			// failed.
			sbErrMsg.Insert(0, AppResources.USRMSGTXT_LOAD_SKIN_FAILED + Environment.NewLine).Replace(AppResources.APPSTR_PLACEHOLDER_PARAM1, m_TERMINALE.SkinName);
			MessageBox.Show(m_wndFAKE, sbErrMsg.ToString(), AssemblyProduct, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			sbSkinPath.Length = 0;
			sbSkinPath.Append("Skins\\Skin").Append(AppResources.APPSTR_SKIN_DEFENTRYVALUE).Append(".xaml");
			Uri defaultSource = new Uri(sbSkinPath.ToString(), UriKind.Relative);
			// The default skin is loaded outside any try block, so a failure here throws to
			// OnStartup.
			base.Resources.MergedDictionaries.Add(Application.LoadComponent(defaultSource) as ResourceDictionary);
			result = true;
		}
		// Always true once this line is reached, whether the chosen skin or the default one
		// loaded.
		return result;
	}

	private void LoadColorsForHTML()
	{
		// Each colour starts from the default text colour and is replaced only when the resource
		// exists as a Color.
		InfoLabelColorName = AppResources.APPSTR_DEFAULT_TEXT_COLOR;
		Color? infoLabelColor = base.TryFindResource("INFO_LABEL_COLOR") as Color?;
		if (infoLabelColor.HasValue)
		{
			// Color.ToString gives "#AARRGGBB" text; PINWnd passes ErrorTextColorName to
			// ToHTMLColoredLabel.
			InfoLabelColorName = infoLabelColor.Value.ToString();
		}
		InfoTextColorName = AppResources.APPSTR_DEFAULT_TEXT_COLOR;
		Color? infoTextColor = base.TryFindResource("INFO_TEXT_COLOR") as Color?;
		if (infoTextColor.HasValue)
		{
			InfoTextColorName = infoTextColor.Value.ToString();
		}
		ErrorTextColorName = AppResources.APPSTR_DEFAULT_TEXT_COLOR;
		Color? errorTextColor = base.TryFindResource("ERROR_TEXT_COLOR") as Color?;
		if (errorTextColor.HasValue)
		{
			ErrorTextColorName = errorTextColor.Value.ToString();
		}
		MsgBoxTextColorName = AppResources.APPSTR_DEFAULT_TEXT_COLOR;
		Color? msgBoxTextColor = base.TryFindResource("MSGBOX_TEXT_COLOR") as Color?;
		if (msgBoxTextColor.HasValue)
		{
			MsgBoxTextColorName = msgBoxTextColor.Value.ToString();
		}
	}

	public bool SetExeConfigurationConnectionString(StringBuilder sbRes)
	{
		bool result = true;
		Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
		// Creates the "WandEfEntities" entry when the config file lacks it, so the setter below
		// always has an entry to fill.
		if (configuration.ConnectionStrings.ConnectionStrings["WandEfEntities"] == null)
		{
			HandleDb.CreateWandEfEntitiesConnectionString(configuration.ConnectionStrings.ConnectionStrings);
		}
		HandleDb.SetExeConfigurationEntityConnectionString(configuration.ConnectionStrings.ConnectionStrings["WandEfEntities"]);
		try
		{
			// Only ConfigurationErrorsException is caught; the refresh lets later reads see the
			// saved string.
			configuration.Save(ConfigurationSaveMode.Minimal);
			ConfigurationManager.RefreshSection("connectionStrings");
		}
		catch (ConfigurationErrorsException ex)
		{
			result = false;
			sbRes.Append(ex.Message);
		}
		return result;
	}

	private bool GestioneImpostazioniTerminale(StringBuilder sbResMsg)
	{
		// If the database cannot be opened, messages are dropped and true is returned, so start-up
		// goes on without syncing the terminal.
		HandleDb.OpenTouchDbConn(sbResMsg);
		if (!HandleDb.IsTouchDbConnOpen())
		{
			sbResMsg.Length = 0;
			return true;
		}
		bool result = true;
		// An id of 0, meaning none stored in the INI, always creates a new terminal record.
		if (m_TERMINALE.IdTerminale > 0)
		{
			bool TrovatoData = false;
			// Overwrites m_TERMINALE with the stored record, so INIModified below compares the INI
			// against database values.
			result = HandleData.LoadTermData(ref m_TERMINALE, ref TrovatoData, sbResMsg);
			if (result)
			{
				if (TrovatoData)
				{
					if (INIModified())
					{
						// A changed operating mode rebuilds the ADO.NET objects and updates the
						// data handler's external-mode flag before the INI is rewritten.
						if (m_ThisAppIniFile[AppResources.APPSTR_RISERVATO_SECTNAME, AppResources.APPSTR_MODALITA_ENTRYNAME, false] != m_TERMINALE.ModalitaOperativa)
						{
							HandleDb.CreateAdoNetObjects(IsModalitaOperativaEsterna, sbResMsg);
							HandleData.IsModalitaOperativaTFEsterna = IsModalitaOperativaEsterna;
						}
						result = SaveINI(bLoadFreshTermData: false, sbResMsg);
					}
				}
				else
				{
					// The id is set but has no record in the database, so a new record is created.
					result = CreaNuovoTerminale(sbResMsg);
				}
			}
		}
		else
		{
			result = CreaNuovoTerminale(sbResMsg);
		}
		return result;
	}

	private bool CreaNuovoTerminale(StringBuilder sbResMsg)
	{
		bool result = true;
		// In 5-stelle mode a new terminal copies catalog, language, user and password from the
		// first existing terminal.
		if (IsModalitaOperativaTF5Stelle && m_HANDLE_DATA.ExistTerminali())
		{
			m_TERMINALE.OltreDbConnStr.InitialCatalog = m_HANDLE_DATA.Terminali[0].OltreDbConnStr.InitialCatalog;
			m_TERMINALE.OltreDbConnStr.CurrentLanguage = m_HANDLE_DATA.Terminali[0].OltreDbConnStr.CurrentLanguage;
			m_TERMINALE.OltreDbConnStr.UserID = m_HANDLE_DATA.Terminali[0].OltreDbConnStr.UserID;
			m_TERMINALE.OltreDbConnStr.Password = m_HANDLE_DATA.Terminali[0].OltreDbConnStr.Password;
		}
		// The id is cleared to 0 before Save; SaveINI then writes whatever id the terminal holds
		// after Save.
		m_TERMINALE.IdTerminale = 0;
		result = m_HANDLE_DATA.Save(m_TERMINALE, sbResMsg);
		if (result)
		{
			result = SaveINI(bLoadFreshTermData: false, sbResMsg);
		}
		return result;
	}

	private bool LoadINI(StringBuilder sbResMsg, bool bOnlyVirtualKbdSetting = false)
	{
		bool result = false;
		// Any message from the file-name lookup is treated as failure.
		string touchFlowINIFileName = DRAROTEC.Touch.Data.Utility.FileNamesUtility.GetTouchFlowINIFileName(AppGuid, sbResMsg);
		if (sbResMsg.Length > 0)
		{
			return false;
		}
		string sImpostazioniSect = AppResources.APPSTR_IMPOSTAZIONI_SECTNAME;
		string sRiservatoSect = AppResources.APPSTR_RISERVATO_SECTNAME;
		string sIdTermEntry = AppResources.APPSTR_IDTERM_ENTRYNAME;
		try
		{
			if (m_ThisAppIniFile == null)
			{
				m_ThisAppIniFile = new DRAROTEC.Touch.Managers.FileSystemIO.FileINI(touchFlowINIFileName);
			}
			// Early mode used before the terminal object exists: only the virtual keyboard flag is
			// read, defaulting to false when the entry is missing.
			if (bOnlyVirtualKbdSetting)
			{
				if (m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_VKONWIN8_ENTRYNAME))
				{
					// Boolean entries are upper-cased and compared with the true-value resource;
					// any other text means false.
					string sVkOnWin8 = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_VKONWIN8_ENTRYNAME].ToUpper();
					IsVirtualKeyboardOnWindows8Enabled = sVkOnWin8.CompareTo(AppResources.APPSTR_ENTRYVALUE_4TRUE) == 0;
				}
				else
				{
					IsVirtualKeyboardOnWindows8Enabled = false;
				}
				return true;
			}
			m_TERMINALE.SentinelProtectionServerHostName = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_SPSERVER_ENTRYNAME];
			m_TERMINALE.SkinName = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_SKIN_ENTRYNAME, false];
			string sIdTerm = m_ThisAppIniFile[sImpostazioniSect, sIdTermEntry, false];
			m_TERMINALE.IdTerminale = DRAROTEC.Common.Sys.Convert.ToByte(sIdTerm, false);
			m_TERMINALE.DescrizioneTerminale = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_DESCRTERM_ENTRYNAME];
			string sFlagValue = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_ENTUSC_ENTRYNAME].ToUpper();
			m_TERMINALE.ConBottoniEntUsc = sFlagValue.CompareTo(AppResources.APPSTR_ENTRYVALUE_4TRUE) == 0;
			sFlagValue = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_TIMEROP_ENTRYNAME].ToUpper();
			m_TERMINALE.TimerOperazioniAbilitato = sFlagValue.CompareTo(AppResources.APPSTR_ENTRYVALUE_4TRUE) == 0;
			// Parsed as a 16-bit integer (-32768 to 32767); non-numeric text throws
			// FormatException, caught below.
			m_TERMINALE.DurataMaxInattivitaOperatoreInSecondi = System.Convert.ToInt16(m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_MAXTIMEROP_ENTRYNAME]);
			if (m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_SCALINGFACTOR_ENTRYNAME))
			{
				string sScalingFactor = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_SCALINGFACTOR_ENTRYNAME];
				if (sScalingFactor.Length > 0)
				{
					// Only non-empty values are parsed, with the current culture's decimal
					// separator; otherwise the terminal keeps its existing scaling factor.
					m_TERMINALE.ScalingFactor = System.Convert.ToDouble(sScalingFactor);
				}
			}
			if (m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYSTYLE_ENTRYNAME))
			{
				m_TERMINALE.FotoGalleryStyleName = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYSTYLE_ENTRYNAME];
			}
			if (m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_TEMASOLOCONFOTO_ENTRYNAME))
			{
				sFlagValue = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_TEMASOLOCONFOTO_ENTRYNAME].ToUpper();
				m_TERMINALE.TemaFotoGallerySoloConFoto = sFlagValue.CompareTo(AppResources.APPSTR_ENTRYVALUE_4TRUE) == 0;
			}
			else
			{
				// Missing entries default differently: photos-only theme false, reflections true,
				// the mode flag below false.
				m_TERMINALE.TemaFotoGallerySoloConFoto = false;
			}
			if (m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYREFL_ENTRYNAME))
			{
				sFlagValue = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYREFL_ENTRYNAME].ToUpper();
				m_TERMINALE.FotoGalleryShowReflections = sFlagValue.CompareTo(AppResources.APPSTR_ENTRYVALUE_4TRUE) == 0;
			}
			else
			{
				m_TERMINALE.FotoGalleryShowReflections = true;
			}
			if (m_ThisAppIniFile.DoesEntryNameExist(sRiservatoSect, AppResources.APPSTR_REPARTOGEST_ENTRYNAME))
			{
				string sRepartoGest = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_REPARTOGEST_ENTRYNAME];
				if (sRepartoGest.Length > 0)
				{
					m_TERMINALE.CodiceRepartoGestito = System.Convert.ToInt32(sRepartoGest);
				}
			}
			if (m_ThisAppIniFile.DoesEntryNameExist(sRiservatoSect, AppResources.APPSTR_TUSHY_ENTRYNAME))
			{
				sFlagValue = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_TUSHY_ENTRYNAME].ToUpper();
				m_TERMINALE.TushyMode = sFlagValue.CompareTo(AppResources.APPSTR_ENTRYVALUE_4TRUE) == 0;
			}
			else
			{
				m_TERMINALE.TushyMode = false;
			}
			HandleDb.SqlConnectionStringFromIni.ConnectionString = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_CONNSTR_ENTRYNAME, false];
			// An empty connection string turns off the whole touch-database path for this run.
			m_bUsaDbTouchFlow = HandleDb.SqlConnectionStringFromIni.ConnectionString.Length > 0;
			// With no terminal id in the INI, catalog and language come from the INI connection
			// string.
			if (m_bUsaDbTouchFlow && sIdTerm.Length == 0)
			{
				m_TERMINALE.OltreDbConnStr.InitialCatalog = HandleDb.SqlConnectionStringFromIni.InitialCatalog;
				m_TERMINALE.OltreDbConnStr.CurrentLanguage = HandleDb.SqlConnectionStringFromIni.CurrentLanguage;
			}
			// This mode also needs two more connection strings; a missing one stops loading with a
			// message naming the entry and the file.
			if (m_TERMINALE.TushyMode)
			{
				HandleDb.TouchDBSqlConnectionStringFromIni.ConnectionString = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_TOUCHCONNSTR_ENTRYNAME, false];
				if (HandleDb.TouchDBSqlConnectionStringFromIni.ConnectionString.Length == 0)
				{
					sbResMsg.AppendFormat(AppResources.APPSTR_NO_ENTRYNAME_INI_MSG_FORMAT, AppResources.APPSTR_TOUCHCONNSTR_ENTRYNAME, touchFlowINIFileName);
					m_bLoadINI_OK = false;
					return false;
				}
				HandleDb.UsSystemDBSqlConnectionStringFromIni.ConnectionString = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_USSYSTEMCONNSTR_ENTRYNAME, false];
				if (HandleDb.UsSystemDBSqlConnectionStringFromIni.ConnectionString.Length == 0)
				{
					sbResMsg.AppendFormat(AppResources.APPSTR_NO_ENTRYNAME_INI_MSG_FORMAT, AppResources.APPSTR_USSYSTEMCONNSTR_ENTRYNAME, touchFlowINIFileName);
					m_bLoadINI_OK = false;
					return false;
				}
			}
			if (m_bUsaDbTouchFlow)
			{
				if (!HandleDb.SetTouchDbConnString(m_TERMINALE.TushyMode, sbResMsg))
				{
					m_bLoadINI_OK = false;
					return false;
				}
				if (!HandleDb.SetUsSystemDbConnString(m_TERMINALE.TushyMode, sbResMsg))
				{
					m_bLoadINI_OK = false;
					return false;
				}
				// Server, user and password of the terminal's connection string are taken from the
				// INI connection string.
				m_TERMINALE.OltreDbConnStr.DataSource = HandleDb.SqlConnectionStringFromIni.DataSource;
				m_TERMINALE.OltreDbConnStr.UserID = HandleDb.SqlConnectionStringFromIni.UserID;
				m_TERMINALE.OltreDbConnStr.Password = HandleDb.SqlConnectionStringFromIni.Password;
			}
			// Without a touch database only external mode can run, so any other mode is replaced
			// and a notice is added to the start-up messages.
			if (!m_bUsaDbTouchFlow && m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_MODALITA_ENTRYNAME, false] != AppResources.APPSTR_MODALOP_ESTERNA)
			{
				sbResMsg.Append(AppResources.USRMSGTXT_SWITCHTO_ESTERNA);
				m_TERMINALE.ModalitaOperativa = AppResources.APPSTR_MODALOP_ESTERNA;
			}
			else
			{
				m_TERMINALE.ModalitaOperativa = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_MODALITA_ENTRYNAME, false].ToUpper();
			}
			// Returns without setting m_bLoadINI_OK, so it keeps its previous value.
			if (!HandleDb.CreateAdoNetObjects(IsModalitaOperativaEsterna, sbResMsg))
			{
				return false;
			}
			ImportFromFileName = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_FILEIMPORT_ENTRYNAME];
			ExportToFileName = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_FILEEXPORT_ENTRYNAME];
			if (m_ThisAppIniFile.DoesEntryNameExist(sRiservatoSect, AppResources.APPSTR_MAXROWRESULTSET_ENTRYNAME))
			{
				string sMaxRowResultSet = m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_MAXROWRESULTSET_ENTRYNAME];
				if (sMaxRowResultSet.Length > 0)
				{
					MaxRowLoadedResultSet = System.Convert.ToInt32(sMaxRowResultSet);
				}
			}
			if (m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_VKONWIN8_ENTRYNAME))
			{
				string sVkOnWin8 = m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_VKONWIN8_ENTRYNAME].ToUpper();
				IsVirtualKeyboardOnWindows8Enabled = sVkOnWin8.CompareTo(AppResources.APPSTR_ENTRYVALUE_4TRUE) == 0;
			}
			else
			{
				IsVirtualKeyboardOnWindows8Enabled = false;
			}
			// Reached only when every read succeeded; this is what lets OnExit save and close.
			m_bLoadINI_OK = true;
			result = true;
		}
		catch (FileNotFoundException ex)
		{
			sbResMsg.Append(ex.Message);
		}
		catch (ArgumentException ex)
		{
			sbResMsg.Append(ex.Message).AppendLine().Append("File: ")
				.Append(touchFlowINIFileName)
				.AppendLine()
				.Append("Vedere chiave: ")
				.Append(AppResources.APPSTR_CONNSTR_ENTRYNAME);
		}
		catch (FileLoadException ex)
		{
			sbResMsg.Append(ex.Message);
		}
		catch (FormatException ex)
		{
			sbResMsg.Append(ex.Message).AppendLine().Append("File: ")
				.Append(touchFlowINIFileName)
				.AppendLine()
				.Append("Vedere chiavi:")
				.AppendLine()
				.Append("- ")
				.Append(AppResources.APPSTR_IDTERM_ENTRYNAME)
				.AppendLine()
				.Append("- ")
				.Append(AppResources.APPSTR_MAXTIMEROP_ENTRYNAME)
				.AppendLine()
				.Append("- ")
				.Append(AppResources.APPSTR_SCALINGFACTOR_ENTRYNAME)
				.AppendLine()
				.Append("- ")
				.Append(AppResources.APPSTR_REPARTOGEST_ENTRYNAME);
		}
		catch (OverflowException ex)
		{
			sbResMsg.Append(ex.Message).AppendLine().Append("File: ")
				.Append(touchFlowINIFileName)
				.AppendLine()
				.Append("Chiave: ")
				.Append(AppResources.APPSTR_IDTERM_ENTRYNAME);
		}
		return result;
	}

	/// <summary>
	/// Returns true when any of ten values differs between the INI and the terminal: server name,
	/// mode, skin, connection string, id, description, entry/exit buttons, timer flag, gallery
	/// style and inactivity limit. Other entries such as scaling factor are not compared.
	/// </summary>
	private bool INIModified()
	{
		string sImpostazioniSect = AppResources.APPSTR_IMPOSTAZIONI_SECTNAME;
		string sRiservatoSect = AppResources.APPSTR_RISERVATO_SECTNAME;
		string sIdTermEntry = AppResources.APPSTR_IDTERM_ENTRYNAME;
		string sTrueValue = AppResources.APPSTR_ENTRYVALUE_4TRUE;
		string sFalseValue = AppResources.APPSTR_ENTRYVALUE_4FALSE;
		if (m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_SPSERVER_ENTRYNAME] != m_TERMINALE.SentinelProtectionServerHostName || m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_MODALITA_ENTRYNAME, false] != m_TERMINALE.ModalitaOperativa || m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_SKIN_ENTRYNAME, false] != m_TERMINALE.SkinName || m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_CONNSTR_ENTRYNAME] != m_TERMINALE.OltreDbConnStr.ConnectionString || m_ThisAppIniFile[sImpostazioniSect, sIdTermEntry, false] != m_TERMINALE.IdTerminale.ToString() || m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_DESCRTERM_ENTRYNAME, false] != m_TERMINALE.DescrizioneTerminale || m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_ENTUSC_ENTRYNAME, false] != (m_TERMINALE.ConBottoniEntUsc ? sTrueValue : sFalseValue) || m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_TIMEROP_ENTRYNAME, false] != (m_TERMINALE.TimerOperazioniAbilitato ? sTrueValue : sFalseValue) || m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYSTYLE_ENTRYNAME, false] != m_TERMINALE.FotoGalleryStyleName || m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_MAXTIMEROP_ENTRYNAME, false] != System.Convert.ToString(m_TERMINALE.DurataMaxInattivitaOperatoreInSecondi))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Writes the terminal settings into the INI and saves the file; returns false with no write
	/// when the INI was never loaded, when the fresh reload fails, or when the file name cannot be
	/// resolved.
	/// </summary>
	private bool SaveINI(bool bLoadFreshTermData, StringBuilder sbResMsg)
	{
		bool result = false;
		if (m_ThisAppIniFile == null)
		{
			return result;
		}
		if (bLoadFreshTermData && m_bUsaDbTouchFlow)
		{
			bool TrovatoData = false;
			result = m_HANDLE_DATA.LoadTermData(ref m_TERMINALE, ref TrovatoData, sbResMsg);
			if (!(result && TrovatoData))
			{
				return false;
			}
		}
		string sImpostazioniSect = AppResources.APPSTR_IMPOSTAZIONI_SECTNAME;
		string sRiservatoSect = AppResources.APPSTR_RISERVATO_SECTNAME;
		string sIdTermEntry = AppResources.APPSTR_IDTERM_ENTRYNAME;
		string sTrueValue = AppResources.APPSTR_ENTRYVALUE_4TRUE;
		string sFalseValue = AppResources.APPSTR_ENTRYVALUE_4FALSE;
		string touchFlowINIFileName = DRAROTEC.Touch.Data.Utility.FileNamesUtility.GetTouchFlowINIFileName(AppGuid, sbResMsg);
		if (sbResMsg.Length > 0)
		{
			return false;
		}
		try
		{
			// Each entry is added when missing and then set, so the file always ends up with every
			// key below.
			if (!m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_IDTERM_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(AppResources.APPSTR_IMPOSTAZIONI_SECTNAME, AppResources.APPSTR_IDTERM_ENTRYNAME, m_TERMINALE.IdTerminale.ToString());
			}
			m_ThisAppIniFile[sImpostazioniSect, sIdTermEntry] = m_TERMINALE.IdTerminale.ToString();
			if (!m_ThisAppIniFile.DoesEntryNameExist(sRiservatoSect, AppResources.APPSTR_SKIN_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sRiservatoSect, AppResources.APPSTR_SKIN_ENTRYNAME, m_TERMINALE.SkinName);
			}
			m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_SKIN_ENTRYNAME] = m_TERMINALE.SkinName;
			if (!m_ThisAppIniFile.DoesEntryNameExist(sRiservatoSect, AppResources.APPSTR_MODALITA_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sRiservatoSect, AppResources.APPSTR_MODALITA_ENTRYNAME, m_TERMINALE.ModalitaOperativa);
			}
			m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_MODALITA_ENTRYNAME] = m_TERMINALE.ModalitaOperativa;
			if (!m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_SCALINGFACTOR_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sImpostazioniSect, AppResources.APPSTR_SCALINGFACTOR_ENTRYNAME, m_TERMINALE.ScalingFactor.ToString());
			}
			else
			{
				m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_SCALINGFACTOR_ENTRYNAME] = m_TERMINALE.ScalingFactor.ToString();
			}
			if (!m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYSTYLE_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYSTYLE_ENTRYNAME, m_TERMINALE.FotoGalleryStyleName);
			}
			else
			{
				m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYSTYLE_ENTRYNAME] = m_TERMINALE.FotoGalleryStyleName;
			}
			if (!m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_TEMASOLOCONFOTO_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sImpostazioniSect, AppResources.APPSTR_TEMASOLOCONFOTO_ENTRYNAME, TemaFotoGallerySoloConFoto ? sTrueValue : sFalseValue);
			}
			else
			{
				m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_TEMASOLOCONFOTO_ENTRYNAME] = (TemaFotoGallerySoloConFoto ? sTrueValue : sFalseValue);
			}
			if (!m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYREFL_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYREFL_ENTRYNAME, FotoGalleryShowReflections ? sTrueValue : sFalseValue);
			}
			else
			{
				m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_FOTOGALLERYREFL_ENTRYNAME] = (FotoGalleryShowReflections ? sTrueValue : sFalseValue);
			}
			if (!m_ThisAppIniFile.DoesEntryNameExist(sRiservatoSect, AppResources.APPSTR_REPARTOGEST_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sRiservatoSect, AppResources.APPSTR_REPARTOGEST_ENTRYNAME, m_TERMINALE.CodiceRepartoGestito.ToString());
			}
			else
			{
				m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_REPARTOGEST_ENTRYNAME] = m_TERMINALE.CodiceRepartoGestito.ToString();
			}
			if (!m_ThisAppIniFile.DoesEntryNameExist(sRiservatoSect, AppResources.APPSTR_MAXROWRESULTSET_ENTRYNAME))
			{
				// A newly added row-limit entry gets the fixed internal default rather than the
				// current MaxRowLoadedResultSet.
				m_ThisAppIniFile.AddNewEntry(sRiservatoSect, AppResources.APPSTR_MAXROWRESULTSET_ENTRYNAME, DRAROTEC.Touch.Data.HandleData.MaxRowLoadedResultSetInternalFixed.ToString());
			}
			else
			{
				m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_MAXROWRESULTSET_ENTRYNAME] = MaxRowLoadedResultSet.ToString();
			}
			if (!m_ThisAppIniFile.DoesEntryNameExist(sImpostazioniSect, AppResources.APPSTR_VKONWIN8_ENTRYNAME))
			{
				m_ThisAppIniFile.AddNewEntry(sImpostazioniSect, AppResources.APPSTR_VKONWIN8_ENTRYNAME, IsVirtualKeyboardOnWindows8Enabled ? sTrueValue : sFalseValue);
			}
			else
			{
				m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_VKONWIN8_ENTRYNAME] = (IsVirtualKeyboardOnWindows8Enabled ? sTrueValue : sFalseValue);
			}
			m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_DESCRTERM_ENTRYNAME] = m_TERMINALE.DescrizioneTerminale;
			m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_ENTUSC_ENTRYNAME] = (m_TERMINALE.ConBottoniEntUsc ? sTrueValue : sFalseValue);
			m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_TIMEROP_ENTRYNAME] = (m_TERMINALE.TimerOperazioniAbilitato ? sTrueValue : sFalseValue);
			m_ThisAppIniFile[sImpostazioniSect, AppResources.APPSTR_MAXTIMEROP_ENTRYNAME] = System.Convert.ToString(m_TERMINALE.DurataMaxInattivitaOperatoreInSecondi);
			m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_SPSERVER_ENTRYNAME] = m_TERMINALE.SentinelProtectionServerHostName;
			// When the user id is "sa", both user id and password are blanked on the terminal's
			// connection string before it is written.
			if (m_TERMINALE.OltreDbConnStr.UserID == "sa")
			{
				m_TERMINALE.OltreDbConnStr.UserID = string.Empty;
				m_TERMINALE.OltreDbConnStr.Password = string.Empty;
			}
			// The server name is always forced to the one in the INI connection string.
			if (m_TERMINALE.OltreDbConnStr.DataSource.Length == 0 || m_TERMINALE.OltreDbConnStr.DataSource != HandleDb.SqlConnectionStringFromIni.DataSource)
			{
				m_TERMINALE.OltreDbConnStr.DataSource = HandleDb.SqlConnectionStringFromIni.DataSource;
			}
			m_ThisAppIniFile[sRiservatoSect, AppResources.APPSTR_CONNSTR_ENTRYNAME] = m_TERMINALE.OltreDbConnStr.ConnectionString;
			result = m_ThisAppIniFile.WritePrivateProfileStrings(touchFlowINIFileName);
		}
		catch (Exception ex)
		{
			// Any exception during the write is turned into a message and a false result.
			sbResMsg.Append(ex.Message);
		}
		return result;
	}

	public void CloseFakeWindow()
	{
		// After this the hidden window can no longer own the start-up message boxes.
		m_wndFAKE.Close();
	}

	public bool OperazioniPreliminariSuOltreDB(StringBuilder sbResMsg)
	{
		bool result = true;
		// External mode points at the file named in the INI with a fixed login and marks the
		// database as created; 5-stelle mode uses the terminal's connection string.
		if (IsModalitaOperativaEsterna)
		{
			HandleDb.SetOltreDbConnString(m_ThisAppIniFile[AppResources.APPSTR_RISERVATO_SECTNAME, AppResources.APPSTR_FILEMDB_ENTRYNAME], DRAROTEC.Touch.Data.DbLogIn.GoblinMemsql);
			HandleDb.StatoOltreDb = DRAROTEC.Touch.Data.StatiDb.Creato;
			HandleDb.SelectedOltreDbName = AppResources.APPSTR_SELECTED_OLTREDBNAME_ESTERNO;
		}
		else if (IsModalitaOperativaTF5Stelle)
		{
			HandleDb.SetOltreDbConnString(m_TERMINALE.OltreDbConnStr.ToString(), DRAROTEC.Touch.Data.DbLogIn.TouchFlowUser);
		}
		// In other modes nothing runs after the open attempt, so its result is returned as is.
		result = HandleDb.TryOpenOltreDbConn("", sbResMsg);
		if (result && IsModalitaOperativaTF5Stelle)
		{
			if (HandleDb.IsOltreDbDaConvertire("", IsModalitaOperativaTF5Stelle, sbResMsg))
			{
				// Its result is ignored; the conversion state checked next decides whether
				// start-up can go on.
				DoConversioneOltreDb(sbResMsg);
			}
			if (HandleDb.StatoOltreDb == DRAROTEC.Touch.Data.StatiDb.ConversioneFallita)
			{
				result = false;
				sbResMsg.AppendLine().Append(AppResources.USRMSGTXT_STOP).AppendLine()
					.Append(AppResources.USRMSGTXT_STOP_APP);
			}
			if (result && IsModalitaOperativaTF5Stelle)
			{
				// The entity connection string is saved to the exe config and the entities are
				// built only when no step has failed so far.
				result = ThisApp.SetExeConfigurationConnectionString(sbResMsg);
				if (result)
				{
					HandleData.InitWandEntities();
				}
			}
			if (result)
			{
				// Only VAT rate and company loading affect the result; the later loads report into
				// sbResMsg without changing it.
				result = HandleData.LoadIVAOrdinaria(sbResMsg) && HandleData.LoadAzienda();
				HandleData.LoadCategorieDiVoci(DRAROTEC.Touch.Data.ParentApp.None, sbResMsg);
				HandleData.LoadDifferenziazioneCorrente();
				if (IsModalitaOperativaTF5Stelle)
				{
					HandleData.LoadOpzioniFoto(sbResMsg);
					HandleData.LoadOpzioniProgramma(sbResMsg);
				}
			}
			else
			{
				// The company is loaded even after a failure.
				HandleData.LoadAzienda();
			}
		}
		if (sbResMsg.Length > 0)
		{
			// A trailing newline lets callers append more text to the same builder.
			sbResMsg.AppendLine();
		}
		return result;
	}

	/// <summary>
	/// Needs MainWnd to exist, as every prompt goes through ThisAppMainWnd.
	/// </summary>
	private bool DoConversioneOltreDb(StringBuilder sbResMsg)
	{
		bool result = false;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(AppResources.USRMSGTXT_CONF_CONV_OLTREDB).Replace(AppResources.APPSTR_PLACEHOLDER_PARAM1, HandleDb.GetOltreDbConn().Database).Replace(AppResources.APPSTR_PLACEHOLDER_PARAM2, AssemblyProduct);
		ThisAppMainWnd.OurMessageBox(stringBuilder.ToString(), MessageBoxButton.OK);
		bool bNoOtherOpenConns = false;
		// Repeats while other connections to the database are open; answering No stops the loop
		// and no conversion runs.
		do
		{
			stringBuilder.Length = 0;
			bNoOtherOpenConns = !HandleDb.ExistsOtherOpenConns(HandleDb.GetOltreDbConn().Database, stringBuilder, false, false);
			if (!bNoOtherOpenConns && ThisAppMainWnd.OurMessageBox(stringBuilder.ToString(), MessageBoxButton.YesNo) == MessageBoxResult.No)
			{
				break;
			}
		}
		while (!bNoOtherOpenConns);
		// Drops earlier messages, including those from the conversion check, so only the
		// conversion's own messages remain.
		sbResMsg.Length = 0;
		if (bNoOtherOpenConns)
		{
			// The wait box is shown for the whole conversion and cleared afterwards.
			ThisAppMainWnd.OurWaitMessageBox(AppResources.USRMSGTXT_CONV_PLEASE_WAIT, bWait: true);
			result = HandleDb.ConvertOltreDb(sbResMsg);
			ThisAppMainWnd.OurWaitMessageBox("", bWait: false);
		}
		return result;
	}

	private bool UpdateExeConfig(StringBuilder sbResMsg)
	{
		// The updater must sit in the same folder as this assembly; it receives the quoted path of
		// the running exe.
		StringBuilder sbUpdaterPath = new StringBuilder(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName);
		sbUpdaterPath.Append("\\").Append("OltreExeConfigUpdate.exe");
		ProcessStartInfo processStartInfo = new ProcessStartInfo(sbUpdaterPath.ToString());
		StringBuilder sbArguments = new StringBuilder();
		sbArguments.Append(" \"").Append(Process.GetCurrentProcess().MainModule.FileName).Append("\"");
		processStartInfo.Arguments = sbArguments.ToString();
		processStartInfo.RedirectStandardError = true;
		processStartInfo.UseShellExecute = false;
		processStartInfo.CreateNoWindow = true;
		// Waits for the updater to exit and collects detailed messages in sbResMsg.
		return SystemProcessUtility.StartProcess(processStartInfo, bWaitForExit: true, SystemProcessUtility.MessageMode.Detailed, sbResMsg);
	}

	public void SendClientInformations()
	{
		int licenseId = AppDrarotecProtection.Instance.GetLicenseId();
		HandleData.LoadAzienda();
		DRAROTEC.Touch.Data.SqlServerInformations sqlServerInformations = HandleDb.GetSqlServerInformations();
		string strSoftwareVersion = string.Format("{0}{1}{2}{3}", AssemblyVersion.Major.ToString(), AssemblyVersion.Minor.ToString("000", CultureInfo.InvariantCulture), AssemblyVersion.Build.ToString("000", CultureInfo.InvariantCulture), AssemblyVersion.Revision.ToString("000", CultureInfo.InvariantCulture));
		// A text that does not parse as a long leaves the version at 0.
		long.TryParse(strSoftwareVersion, out var iSoftwareVersion);
		UsSSLicenseServiceClientUtility.SendClientInformations(2, iSoftwareVersion, licenseId, HandleData.AziendaCarrozzeria.Nome.Quote(), HandleData.AziendaCarrozzeria.PartitaIva, HandleData.AziendaCarrozzeria.CodiceFiscale.Quote(), Environment.MachineName.Quote(), sqlServerInformations.EditionId, sqlServerInformations.EngineEdition, sqlServerInformations.MajorVersion.Quote(), sqlServerInformations.MinorVersion.Quote(), sqlServerInformations.Version.Quote());
	}

	public bool DoProt(StringBuilder sbResMsg, bool bSilent = true)
	{
		// TimeMachine mode skips the whole licence check.
		if (IsModalitaOperativaTF5TimeMachine)
		{
			return true;
		}
		// In 5-stelle mode the number of connected terminals is passed to the protection setup; in
		// other modes 0.
		AppDrarotecProtection.Instance.Setup(m_TERMINALE.ProtectionType, HandleSuperpro.SuperProProtectionStrategies.IHaveLicenseFileLocally, AssemblyProduct, IsLogSuperProMode, m_TERMINALE.SentinelProtectionServerHostName, (uint)(IsModalitaOperativaTF5Stelle ? ((int)HandleDb.GetNumTouchFlowConnected(sbResMsg)) : 0));
		if (AppDrarotecProtection.Instance.IsSuperProProtection || AppDrarotecProtection.Instance.IsMixedProtection)
		{
			if (HandleSuperpro.Instance.UseSuperProLocalLocation)
			{
				UsSSLicenseServiceClientUtility.doUpdateLicense(1);
			}
		}
		AppDrarotecProtection.Instance.DoProtV2(HandleData.AziendaCarrozzeria.PartitaIva);
		// A host name found by the protection check is kept only when the terminal had none; it is
		// saved to the database only when the database is in use.
		if (AppDrarotecProtection.Instance.FoundSentinelHostName != null && m_TERMINALE.SentinelProtectionServerHostName.IsEmpty() && m_TERMINALE.SentinelProtectionServerHostName != AppDrarotecProtection.Instance.FoundSentinelHostName)
		{
			m_TERMINALE.SentinelProtectionServerHostName = AppDrarotecProtection.Instance.FoundSentinelHostName;
			if (m_bUsaDbTouchFlow)
			{
				m_HANDLE_DATA.UpdateSentPSrvrName(m_TERMINALE, sbResMsg);
			}
		}
		// The message box is shown only when the check failed and bSilent is false.
		if (!CanRun() && !bSilent)
		{
			DisplayProtMessage();
		}
		// In the protection log mode the log is written and opened, then after three seconds the
		// log file is deleted.
		if (IsLogSuperProMode && ExceptionsLogManager.WriteLogSuperPro(AppDrarotecProtection.Instance.LogSuperPro, Assembly.GetCallingAssembly().FullName, sbResMsg, "C:\\Builder\\Sviluppo\\Touch\\TouchFlow!\\App.xaml.cs", "DoProt", 2110) && ExceptionsLogManager.ViewLogSuperPro(sbResMsg))
		{
			Thread.Sleep(3000);
			File.Delete(ExceptionsLogManager.GetLogSuperProPathFileName(null));
		}
		// Always true; callers must use CanRun to learn whether the licence check passed.
		return true;
	}

	public bool CanRun()
	{
		// Without a suitable key only TimeMachine mode may run.
		if (!AppDrarotecProtection.Instance.FoundKeyIdonea)
		{
			return IsModalitaOperativaTF5TimeMachine;
		}
		return true;
	}

	public void DisplayProtMessage()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(AppResources.USRMSGTXT_STOP);
		if (AppDrarotecProtection.Instance.ErrorMessage.Length > 0)
		{
			stringBuilder.AppendLine().AppendLine().Append(AppDrarotecProtection.Instance.ErrorMessage);
			// For an unavailable or fully used licence the placeholder is filled with the product
			// name.
			if (AppDrarotecProtection.Instance.LicenzaNonDisponibile || AppDrarotecProtection.Instance.LicenzeConsumate)
			{
				stringBuilder.Replace(AppResources.APPSTR_PLACEHOLDER_PARAM1, AssemblyProduct);
			}
			stringBuilder.AppendLine();
		}
		// This Replace acts on the whole builder, so any placeholder still left in the error text
		// is filled too.
		stringBuilder.AppendLine().Append(AppResources.USRMSGTXT_APP_CANT_RUN).Replace(AppResources.APPSTR_PLACEHOLDER_PARAM1, AssemblyProduct);
		// Blocking errors use the stop icon, other errors the information icon.
		MessageBox.Show(stringBuilder.ToString(), AssemblyProduct, MessageBoxButton.OK, SoftwareProtection.Instance.IsErroreBloccante ? MessageBoxImage.Hand : MessageBoxImage.Asterisk);
	}

	public bool LoadCommesseDaLav(bool bForzaLoadTutto, StringBuilder sbResMsg)
	{
		if (CommesseDaLav == null)
		{
			CommesseDaLav = new DRAROTEC.Touch.Data.Commesse(Terminale.GetDefaultOrderCommesse());
		}
		// Neutral loading is used when loading is forced or no differentiation rule applies.
		DRAROTEC.Touch.Data.LoadTypes loadType = DRAROTEC.Touch.Data.LoadTypes.DifferenziazioneNeutra;
		// External mode always loads with the Musa type, whatever bForzaLoadTutto says.
		if (IsModalitaOperativaEsterna)
		{
			loadType = DRAROTEC.Touch.Data.LoadTypes.Musa;
		}
		else if (!bForzaLoadTutto)
		{
			if (HandleData.DifferenziazioneCorrente.IsDiffPerReparto)
			{
				loadType = DRAROTEC.Touch.Data.LoadTypes.CommesseRepartoConLavs;
				// Reparto code 0 means no department is assigned, so all jobs are loaded.
				if (Terminale.CodiceRepartoGestito == 0)
				{
					loadType = DRAROTEC.Touch.Data.LoadTypes.TutteLeCommesse;
				}
			}
			else if (HandleData.DifferenziazioneCorrente.IsDiffAnalitica && m_TERMINALE.AssociazioniTermOpeLavAbilitate)
			{
				loadType = DRAROTEC.Touch.Data.LoadTypes.CommesseOperaio;
			}
		}
		// Needs an operator in SelectedData; the two out counts are discarded.
		return HandleData.Load(loadType, m_TERMINALE.TermCod, SelectedData.Operaio.OpeKey, CommesseDaLav, IsModalitaOperativaTF5Stelle, false, ThisApp.MaxRowLoadedResultSet, out int _, out int _, sbResMsg, true);
	}

	public bool LoadCommesseInLav()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Company hours are loaded only when the jobs loaded; any messages are shown in the main
		// window.
		bool result = HandleData.LoadCommesseInLav(CommesseInLav, IsModalitaOperativaEsterna, stringBuilder) && HandleData.LoadOreAziInLav(CommesseInLav, IsModalitaOperativaTF5Stelle, stringBuilder);
		if (stringBuilder.Length > 0)
		{
			ThisAppMainWnd.OurMessageBox(stringBuilder.ToString(), MessageBoxButton.OK);
		}
		return result;
	}

	public void MakeTheDifferenceDaLavInLav()
	{
		// With no jobs in progress the to-do list is left as it is; otherwise it is replaced by
		// the jobs that are not in progress.
		if (CommesseInLav.Count != 0)
		{
			CommesseDaLav = DRAROTEC.Touch.Data.Utility.DataUtility.GetCommesseDaLavExceptEqualsInLav(CommesseDaLav, CommesseInLav);
		}
	}

	public bool AssignToOperaioPerTerminale(DRAROTEC.Touch.Data.Commessa NuovaLavorazione, StringBuilder sbResMsg)
	{
		// True when the association save returns a result.
		return HandleData.SaveNewCorrId(DRAROTEC.Touch.Data.CorrAssociazioneTypes.TERMINALI_OPERAI_LAVORAZIONI, Terminale.TermCod.ToString(), SelectedData.Operaio.OpeKey.ToString(), NuovaLavorazione.SchedaLavori.DocCod, sbResMsg) != null;
	}

	public string GetProcessOwner(int processId)
	{
		string queryString = "Select * From Win32_Process Where ProcessID = " + processId;
		try
		{
			using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(queryString))
			using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
			{
				foreach (ManagementObject item in managementObjectCollection)
				{
					using (item)
					{
						string[] ownerInfo = new string[2]
						{
							string.Empty,
							string.Empty
						};
						// GetOwner returns 0 on success; any other code leaves the loop and falls
						// through to "NO OWNER".
						if (System.Convert.ToInt32(item.InvokeMethod("GetOwner", ownerInfo)) == 0)
						{
							return ownerInfo[1] + "\\" + ownerInfo[0];
						}
					}
				}
			}
		}
		catch (Exception)
		{
			// Any failure gives the same fixed text, so OnStartup sees two unreadable owners as
			// equal.
			return "NO OWNER";
		}
		return "NO OWNER";
	}
}
