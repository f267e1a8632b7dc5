/*
 * A tray application that keeps a product table and checks which listed products have an update
 * waiting. The table is read from products.json at startup, then refreshed from the update
 * service's "product" endpoint and written back to that file. For each product whose Uninstall
 * registry key exists, the service is asked for the next update after the installed version. The
 * timer and startup path run the table refresh and the update check on two background threads, and
 * the check thread first joins the refresh thread. A balloon appears only when an update id is
 * new, and choosing an update runs its setup.exe on a separate thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Hardcodet.Wpf.TaskbarNotification;
using Microsoft.Win32;
using Newtonsoft.Json;
using UsUpdateServiceApp.ApiModel;
using UsLinqUtility;

namespace UsUpdateInstallerServiceApp
{
	/// <summary>
	/// Logica di interazione per App.xaml
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// Replaced as a whole rather than edited. Application_Startup sets it from the file, and
		/// UpdateProductTable and UpdateProductTableAsync set it from the service.
		/// </summary>
		private List<Product> products = new List<Product>();
		/// <summary>
		/// Result of the latest CheckProductsUpdatesAsync, sorted by update id. The empty checks
		/// and the updates window read it.
		/// </summary>
		private List<ProductUpdate> updates = new List<ProductUpdate>();
		/// <summary>
		/// The list that updates held before the latest check. EndCheckProductsUpdates compares ids
		/// against it so only newly found updates raise the balloon.
		/// </summary>
		private List<ProductUpdate> previousUpdates = new List<ProductUpdate>();

		private TaskbarIcon taskbarIcon;
		/// <summary>
		/// Set in Application_Startup before the first check. Its id goes into every update request
		/// URL.
		/// </summary>
		private UsProtection.IManSentinel sentinel;
		private DispatcherTimer dispatcherCheckUpdatesTimer;
		/// <summary>
		/// Each thread field holds the last thread started. The Execute methods refuse to start
		/// another while that one is alive.
		/// </summary>
		private Thread CheckUpdatesThread;
		private Thread UpdateProductTableThread;

		private App()
		{
			InitializeComponent();
			// The tray icon is a resource declared in App.xaml, so it can only be fetched after
			// InitializeComponent has loaded the resources.
			taskbarIcon = (TaskbarIcon)Application.Current.Resources["TaskbarNotifyIcon"];
			taskbarIcon.TrayBalloonTipClicked += notifyIcon_BalloonTipClicked;
			taskbarIcon.TrayBalloonTipClosed += notifyIcon_BalloonTipClosed;

		}

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			// If products.json is missing or unreadable, the exception also skips fetching the
			// sentinel, creating the timer and running the first check. It is only logged.
			try
			{
				// Carico la tabella dei prodotti
				var productApiResult = JsonConvert.DeserializeObject<ProductApiResult>(File.ReadAllText(ProductsJsonFilename()));
				// Deserializing the JSON literal null gives null, in which case the empty table
				// from the field initializer is kept.
				if (productApiResult != null)
				{
					products = productApiResult.data;
				}

				// Accedo all'oggetto singleton con le chiavi di protezione
				sentinel = UsProtection.ManProtectionBoostrap.getInstance().getSentinel();

				CreateCheckUpdatesTimer(); // Lancio prima di "UpdateProductTableAndCheckUpdates" altrimenti un eventuale errore nella UpdateProductTableAndCheckUpdates scatta anche il tempo del timer peridico ed entrerei due volte nella stessa procedura in modo concorrente
				UpdateProductTableAndCheckUpdates();
			}
			catch (Exception ex)
			{
				Log.ReportException(ex, "Application_Startup");
			}
		}

		/// <summary>
		/// Queries the service one installed product at a time, in table order, and drops null
		/// results (failed request or no update). The foreach reads the products field once, so a
		/// table swapped in meanwhile is used only by the next check.
		/// </summary>
		private async Task CheckProductsUpdatesAsync()
		{
			var newUpdates = new List<ProductUpdate>();
			foreach (var product in products)
			{
				if (IsInstalled(product))
				{
					var productUpdate = await CheckProductUpdateAsync(product);
					if (productUpdate != null)
					{
						// Aggiungo il prodotto per comodità nell'oggetto ProductUpdate opprtunamente costruito dal controlle dei prodotti sulla tabella del server
						productUpdate.Product = products.Where(x => x.id == productUpdate.productId).FirstOrDefault();
						newUpdates.Add(productUpdate);
					}
				}
			}

			// A new list is swapped in instead of clearing the old one, so the previous list stays
			// intact for the id comparison.
			previousUpdates = updates;
			// Ordino per ID ascendente
			updates = newUpdates.OrderBy(u => u.id).ToList();
		}


		/// <summary>
		/// Runs on the background check thread. The balloon step is marshalled with
		/// Dispatcher.Invoke because the tray icon belongs to the UI thread, and Invoke blocks this
		/// thread until that step ends.
		/// </summary>
		private async Task CheckProductsUpdates()
		{
			Log.ReportMessageWithTimestamp("App.CheckProductsUpdates: inizio controllo nuovi aggiornamenti");
			await CheckProductsUpdatesAsync();
			if (updates.Count > 0)
			{
				Log.ReportMessageWithTimestamp("App.CheckProductsUpdates: Sono stati scaricati nuovi aggiornamenti.");
			}
			else
			{
				Log.ReportMessageWithTimestamp("App.CheckProductsUpdates: nessun nuovo aggiornamento.");
			}

			this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				EndCheckProductsUpdates();
			}
			));
		}

		private void EndCheckProductsUpdates()
		{
			// Uses the UsLinqUtility Except, which keeps updates whose id is absent from
			// previousUpdates. With previous ids {3, 7} and new ids {3, 7, 9}, id 9 is new and the
			// balloon shows; with new ids {3}, nothing shows.
			if (updates.Except(previousUpdates, (x, y) => x.id == y.id).Any())
			{
				taskbarIcon.ShowBalloonTip("DRAROTEC Servizio Installazione Aggiornamenti", "Sono stati scaricati nuovi aggiornamenti. Cliccare per procedere all'installazione.", BalloonIcon.Info);
			}
		}

		/// <summary>
		/// Same check as CheckProductsUpdates but without the balloon step, and it logs only when
		/// updates were found.
		/// </summary>
		private async Task CheckProductsUpdates2Async()
		{
			Log.ReportMessageWithTimestamp("CheckProductsUpdates: CheckProductsUpdatesAsync");
			await CheckProductsUpdatesAsync();
			if (updates.Count > 0)
			{
				Log.ReportMessageWithTimestamp("CheckProductsUpdates: Sono stati scaricati nuovi aggiornamenti ...");
			}
		}

		/// <summary>
		/// Builds a full HKEY_LOCAL_MACHINE path for Registry.GetValue. productRegistrySubKey
		/// builds the same path relative to LocalMachine, and the two must stay in step. A 32-bit
		/// product on 64-bit Windows is looked up under WOW6432Node.
		/// </summary>
		private string productRegistryKey(Product product)
		{
			var registryKey = string.Empty;
			if (Environment.Is64BitOperatingSystem && product.bits == 32)
			{
				registryKey = @"WOW6432Node\";
			}
			return $@"HKEY_LOCAL_MACHINE\SOFTWARE\{registryKey}Microsoft\Windows\CurrentVersion\Uninstall\{product.registryKey}";
		}
		private string productRegistrySubKey(Product product)
		{
			var registryKey = string.Empty;
			if (Environment.Is64BitOperatingSystem && product.bits == 32)
			{
				registryKey = @"WOW6432Node\";
			}
			return $@"SOFTWARE\{registryKey}Microsoft\Windows\CurrentVersion\Uninstall\{product.registryKey}";
		}

		/// <summary>
		/// A blank registryKey means the product cannot be detected, so it counts as not installed.
		/// Otherwise the product is installed exactly when its Uninstall key opens.
		/// </summary>
		private bool IsInstalled(Product product)
		{
			if (string.IsNullOrWhiteSpace(product.registryKey))
			{
				return false;
			}

			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(productRegistrySubKey(product), false))
			{
				return key != null;
			}

		}

		/// <summary>
		/// Unpacks the Windows Installer Version DWORD (major in the top byte, minor in the next
		/// byte, build in the low word) into one comparable decimal. For 2.5.1234 the value
		/// 33883346 gives build 1234, then 517, minor 5, major 2, and the result is 2006234000. A
		/// missing Version value gives -1, which becomes -1000.
		/// </summary>
		private decimal ProductVersion(Product product)
		{
			int currentVersion = (int)Registry.GetValue(productRegistryKey(product), "Version", -1);
			var build = (decimal)(currentVersion % 65536);
			currentVersion = currentVersion / 65536;
			var minor = (decimal)(currentVersion % 256);
			var major = (decimal)(currentVersion / 256);
			return (major * new decimal(1000000000)) + (minor * new decimal(1000000)) + (build * new decimal(1000));
		}

		/// <summary>
		/// True once the installed registry version equals the update's version, meaning the update
		/// has been applied. RunSetup uses this after the setup exits.
		/// </summary>
		private bool IsInstalled(ProductUpdate productUpdate)
		{
			if (productUpdate.Product == null)
			{
				return false;
			}

			if (!IsInstalled(productUpdate.Product))
			{
				return false;
			}

			return ProductVersion(productUpdate.Product) == productUpdate.version;
		}

		/// <summary>
		/// Relative URLs resolve against the configured base by Uri rules, so a base without a
		/// trailing '/' loses its last path segment. A non-success status or any exception yields
		/// null, and so does a response body of null.
		/// </summary>
		public async Task<ProductUpdate> CheckProductUpdateAsync(Product product)
		{
			try
			{
				decimal version = ProductVersion(product);
				var id = sentinel.getId();
				using HttpClient client = new HttpClient();
				client.BaseAddress = new Uri(UpdateServiceUrl);
				client.DefaultRequestHeaders.Accept.Clear();
				client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				string url = $"nextproductupdate/product/{product.id}/version/{version}/sentinel/{id}";
				using HttpResponseMessage response = await client.GetAsync(url);
				if (response.IsSuccessStatusCode)
				{
					return JsonConvert.DeserializeObject<ProductUpdate>(new System.IO.StreamReader(await response.Content.ReadAsStreamAsync()).ReadToEnd());
				}

			}
			catch (HttpRequestException exc)
			{
				Log.ReportException(exc, "App.CheckProductUpdateAsync");
			}
			catch (Exception ex)
			{
				Log.ReportException(ex, "App.CheckProductUpdateAsync");
			}
			return null;
		}



		/// <summary>
		/// Replaces the table and overwrites products.json with the raw server text only when the
		/// body is non-blank and deserializes to a non-null result. On any failure the old table
		/// stays in use.
		/// </summary>
		public async Task UpdateProductTable()
		{
			try
			{
				using HttpClient client = new HttpClient();
				client.BaseAddress = new Uri(UpdateServiceUrl);
				client.DefaultRequestHeaders.Accept.Clear();
				client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				var url = "product";
				using HttpResponseMessage response = await client.GetAsync(url);
				if (response.IsSuccessStatusCode)
				{
					string content = new System.IO.StreamReader(await response.Content.ReadAsStreamAsync()).ReadToEnd();
					if (!string.IsNullOrWhiteSpace(content))
					{
						var result = JsonConvert.DeserializeObject<ProductApiResult>(content);
						if (result != null)
						{
							products = result.data;
							File.WriteAllText(ProductsJsonFilename(), content);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.ReportException(ex, "UpdateProductTable");
			}
		}

		/// <summary>
		/// Same as UpdateProductTable except that the body is not checked for blank content before
		/// deserializing.
		/// </summary>
		public async Task UpdateProductTableAsync()
		{
			try
			{
				using HttpClient client = new HttpClient();
				client.BaseAddress = new Uri(UpdateServiceUrl);
				client.DefaultRequestHeaders.Accept.Clear();
				client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				var url = "product";
				using HttpResponseMessage response = await client.GetAsync(url);
				if (response.IsSuccessStatusCode)
				{
					string content = new System.IO.StreamReader(await response.Content.ReadAsStreamAsync()).ReadToEnd();
					var result = JsonConvert.DeserializeObject<ProductApiResult>(content);
					if (result != null)
					{
						products = result.data;
						File.WriteAllText(ProductsJsonFilename(), content);
					}
				}
			}
			catch (Exception ex)
			{
				Log.ReportException(ex, "UpdateProductTable");
			}
		}

		/// <summary>
		/// Loads the three app settings into the options dialog and, on OK, saves them to the exe
		/// configuration. A missing setting entry throws and ends in the error box.
		/// </summary>
		public void EditOptions()
		{
			int frequency = 0;
			try
			{
				var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
				var settings = configFile.AppSettings.Settings;

				OptionsWindow optionsWindow = new OptionsWindow();
				optionsWindow.updateServiceUrl = settings["UpdateServiceUrl"].Value;
				optionsWindow.downloadFolder = settings["DownloadFolder"].Value;
				try
				{
					optionsWindow.checkUpdateFrequency = frequency = int.Parse(settings["CheckUpdateFrequency"].Value);
				}
				catch (Exception)
				{
					optionsWindow.checkUpdateFrequency = 0;
				}
				if (optionsWindow.ShowDialog() == true)
				{
					settings["UpdateServiceUrl"].Value = optionsWindow.updateServiceUrl;
					settings["DownloadFolder"].Value = optionsWindow.downloadFolder;
					settings["CheckUpdateFrequency"].Value = optionsWindow.checkUpdateFrequency.ToString();
					configFile.Save(ConfigurationSaveMode.Modified);
					// frequency stays 0 when the stored value did not parse, so then any non-zero
					// choice rebuilds the timer. A choice of 0 means the 60-minute default.
					if (optionsWindow.checkUpdateFrequency != frequency)
					{
						CreateCheckUpdatesTimer();
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show($"Impossibile modificare le opzioni motivo:\n{ex.Message}", "Servizio installazione aggiornamenti DRAROTEC", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.Cancel, MessageBoxOptions.DefaultDesktopOnly);
			}
		}

		/// <summary>
		/// Stops the old timer before replacing it so its Tick no longer fires. The interval is
		/// read only here, so a changed frequency needs this call. The first Tick comes one
		/// interval after Start, which is why startup also runs a check directly.
		/// </summary>
		private void CreateCheckUpdatesTimer()
		{
			if (dispatcherCheckUpdatesTimer != null)
			{
				dispatcherCheckUpdatesTimer.Stop();
				dispatcherCheckUpdatesTimer = null;
			}

			dispatcherCheckUpdatesTimer = new DispatcherTimer();
			dispatcherCheckUpdatesTimer.Interval = TimeSpan.FromMinutes(checkUpdatesFrequency());
			dispatcherCheckUpdatesTimer.Tick += new EventHandler(dispatcher_CheckUpdates_Timer_Tick);
			dispatcherCheckUpdatesTimer.Start();
		}

		/// <summary>
		/// Minutes between checks. A missing, unparseable or 0 setting gives 60.
		/// </summary>
		private int checkUpdatesFrequency()
		{
			int frequency = 0;
			try
			{
				frequency = int.Parse(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["CheckUpdateFrequency"].Value);
			}
			catch (Exception)
			{
				frequency = 0;
			}
			if (frequency == 0)
			{
				frequency = 60; // Frequenza predefinita per il controllo degli aggiornameti
			}
			return frequency;
		}


		/// <summary>
		/// Evento del timer di aggiornamento
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dispatcher_CheckUpdates_Timer_Tick(object sender, EventArgs e)
		{
			Log.ReportMessageWithTimestamp("Evento timer Check Update");
			// Runs on the UI thread but only starts threads, so the UI does not wait for the
			// network.
			UpdateProductTableAndCheckUpdates();
		}

		/// <summary>
		/// The refresh thread must be started first so the check thread's Join waits for it.
		/// </summary>
		private void UpdateProductTableAndCheckUpdates()
		{
			ExecuteUpdateProductTableThread();
			ExecuteCheckUpdatesThread();
		}

		public void ExecuteCheckUpdatesThread()
		{
			if (CheckUpdatesThread != null && CheckUpdatesThread.IsAlive)
			{
				return;
			}

			// Join returns at once for a finished thread and is skipped when none was ever
			// started. Wait blocks this background thread until the async check completes.
			// Background threads do not keep the process alive after Shutdown.
			CheckUpdatesThread = new Thread(new ThreadStart(() => { UpdateProductTableThread?.Join(); this.CheckProductsUpdates().Wait(); }));
			CheckUpdatesThread.IsBackground = true;
			CheckUpdatesThread.Start();
		}

		public void ExecuteUpdateProductTableThread()
		{
			if (UpdateProductTableThread != null && UpdateProductTableThread.IsAlive)
			{
				return;
			}

			UpdateProductTableThread = new Thread(new ThreadStart(() => this.UpdateProductTable().Wait()));
			UpdateProductTableThread.IsBackground = true;
			UpdateProductTableThread.Start();
		}


		/// <summary>
		/// A missing DownloadFolder setting is logged and rethrown wrapped, which stops RunSetup
		/// before the setup starts.
		/// </summary>
		private string DownloadFolder()
		{
			string downloadpath = "";
			try
			{
				downloadpath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["DownloadFolder"].Value;
			}
			catch (Exception ex)
			{
				Log.ReportException(ex, "App.DownloadFolder: Impossibile leggere la DownloadFolder");
				throw new Exception("App.DownloadFolder: Impossibile leggere la DownloadFolder", ex);
			}
			return downloadpath;
		}

		private string ProductUpdateSetupFolder(ProductUpdate productUpdate)
		{
			return $@"{DownloadFolder()}\{productUpdate.productId}\{productUpdate.id}";
		}

		private string ProductUpdateSetupFile(ProductUpdate productUpdate)
		{
			return Path.Combine(ProductUpdateSetupFolder(productUpdate), "setup.exe");
		}

		/// <summary>
		/// Blocks the installation thread until the setup exits. Status becomes "Installato" only
		/// when the registry version now matches the update. Otherwise the status is cleared so the
		/// setup can be retried.
		/// </summary>
		private void RunSetup(ProductUpdate productUpdate)
		{
			var fileName = ProductUpdateSetupFile(productUpdate);
			using (Process proc = new Process())
			{
				proc.StartInfo.FileName = fileName;
				proc.Start();
				proc.WaitForExit();
				productUpdate.installationThread = null;

				if (IsInstalled(productUpdate))
				{
					productUpdate.status = "Installato";
				}
				else
				{
					productUpdate.status = "";
				}
			}
		}

		/// <summary>
		/// A live thread or a non-empty status (in progress or installed) refuses a second run. The
		/// status is set before the thread starts, so a repeat click in between is refused too.
		/// This thread is not marked background, so the process stays alive until the setup exits.
		/// </summary>
		private void ExecuteSetupThread(ProductUpdate productUpdate)
		{
			if (productUpdate.installationThread != null)
			{
				return;
			}

			if (!string.IsNullOrWhiteSpace(productUpdate.status))
			{
				return;
			}

			productUpdate.status = "Installaziome in corso ...";
			productUpdate.installationThread = new Thread(new ThreadStart(() =>
			{
				try
				{
					RunSetup(productUpdate);
				}
				catch (Exception ex)
				{
					Log.ReportException(ex, "App.RunSetup");
					productUpdate.installationThread = null;
					productUpdate.status = "";
				}
			}));
			productUpdate.installationThread.Start();
		}

		/// <summary>
		/// The window receives the current list object. A check that finishes while the window is
		/// open swaps in a new list that this window does not see.
		/// </summary>
		public void ShowProductsUpdatesWindow()
		{
			if (updates.Count == 0)
			{
				MessageBox.Show("Non ci sono aggiornamenti da installare", "Servizio installazione aggiornamenti DRAROTEC", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
				return;
			}

			ProductsUpdatesWindow productsUpdatesWindow = new ProductsUpdatesWindow();
			productsUpdatesWindow.updates = updates;
			if (productsUpdatesWindow.ShowDialog() == true)
			{
				if (productsUpdatesWindow.selectedUpdate != null)
				{
					ExecuteSetupThread(productsUpdatesWindow.selectedUpdate);
				}
			}

		}

		/// <summary>
		/// Menu path. It runs the check directly, without refreshing the table and without the
		/// thread guard. Because it also moves updates into previousUpdates, updates found here
		/// raise no balloon on the next timer check.
		/// </summary>
		public async Task CheckUpdatesAsync()
		{
			await CheckProductsUpdatesAsync();
			if (updates.Count == 0)
			{
				MessageBox.Show("Non ci sono aggiornamenti da installare", "Servizio installazione aggiornamenti DRAROTEC", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
				return;
			}

			if (updates.Count > 0)
			{
				if (MessageBox.Show("Sono stati scaricati nuovi aggiornamenti. Vuoi procedere all'installazione?", "Servizio installazione aggiornamenti DRAROTEC", MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.No, MessageBoxOptions.DefaultDesktopOnly) == MessageBoxResult.Yes)
				{
					ShowProductsUpdatesWindow();
				}
			}
		}

		private void notifyIcon_BalloonTipClicked(object sender, EventArgs e)
		{
			ShowProductsUpdatesWindow();
		}

		private void notifyIcon_BalloonTipClosed(object sender, EventArgs e)
		{
		}

		private void menuOptions_Click(object sender, RoutedEventArgs e)
		{
			EditOptions();
		}

		private async void menuCheckUpdates_Click(object sender, RoutedEventArgs e)
		{
			await CheckUpdatesAsync();
		}

		private void menuExit_Click(object sender, RoutedEventArgs e)
		{
			Shutdown();
		}

		/// <summary>
		/// Read from the configuration file on every access, so a URL saved in Options is used by
		/// the next request without a restart.
		/// </summary>
		private string UpdateServiceUrl { get => ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["UpdateServiceUrl"].Value; }

		/// <summary>
		/// products.json lives next to the running executable, whatever the current directory is.
		/// </summary>
		private string ProductsJsonFilename()
		{
			return Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "products.json");
		}
	}
}
