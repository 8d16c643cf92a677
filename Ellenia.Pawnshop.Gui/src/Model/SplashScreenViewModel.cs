/*
 * Shows a splash window and runs registered startup actions in order inside a separate task.
 * Before each action it updates the displayed step name and image through the window's dispatcher.
 * The first failing step is logged, reported in a dialog and rethrown, which ends the run. Only a
 * fully successful run reaches the continuation that opens the main window.
 */
using System;                               // Action
using System.Collections.Generic;           // List
using System.Windows;                       // RoutedEventArgs
using System.Windows.Threading;             // Dispatcher
using log4net;                              // ILog
using System.Threading;                     // Thread
using System.Threading.Tasks;

using Ellenia.Core.Gui.Model.Base;            // ViewModel
using Ellenia.Pawnshop.Gui.View;              // SplashScreenView
using Ellenia.Core.Services.Model;            // LicenceException
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;


namespace Ellenia.Pawnshop.Gui.Model
{
	public class SplashScreenViewModel : ViewModel
	{
		/// <summary>
		/// Milliseconds to pause after each label change, so the splash can show it before work
		/// continues.
		/// </summary>
		private const int StepInterval = 50;

		private string _currentStepName;
		private string _currentStepImage;

		private ILog _logger = LogManager.GetLogger(typeof(SplashScreenViewModel));

		private class StepInfo
		{
			public string Name { get; set; }
			public string Image { get; set; }

			public Action Action { get; set; }
		}

		/// <summary>
		/// The optional initial text and image stay visible until the first step replaces them.
		/// </summary>
		public SplashScreenViewModel(string initialInfo = null, string initialImage = null)
		{
			Steps = new List<StepInfo>();
			CurrentStepName = initialInfo;
			CurrentStepImage = initialImage;
		}

		private IList<StepInfo> Steps { get; set; }

		public string CurrentStepName
		{
			get
			{
				return _currentStepName;
			}
			set
			{
				SetProperty(ref _currentStepName, value, () => CurrentStepName);
			}
		}

		public string CurrentStepImage
		{
			get
			{
				return _currentStepImage;
			}
			set
			{
				SetProperty(ref _currentStepImage, value, () => CurrentStepImage);
			}
		}

		/// <summary>
		/// Steps run in the order added, and returning this lets calls be chained before Start.
		/// </summary>
		public SplashScreenViewModel AddStep(Action action, string info = null, string image = null)
		{
			Steps.Add(new StepInfo()
			{
				Action = action,
				Name = info,
				Image = image
			});
			return this;
		}

		/// <summary>
		/// Must be called on a thread with a synchronization context, such as the WPF dispatcher
		/// thread, because FromCurrentSynchronizationContext below throws otherwise.
		/// </summary>
		public void Start(string endingInfo = null, string endingImage = null, Action<Exception> onErrorAction = null)
		{
			var view = new SplashScreenView();
			view.DataContext = this;

			view.Show();
			Thread.Sleep(StepInterval);

			#region startup task
			var startupTask = new Task(() =>
			{
				foreach (var step in Steps)
				{
					// BeginInvoke returns at once, and the sleep that follows gives the dispatcher
					// time to apply the label before the action starts.
					view.Dispatcher.BeginInvoke(new Action(() =>
					{
						CurrentStepName = step.Name;
						CurrentStepImage = step.Image;
					}));
					Thread.Sleep(StepInterval);
					try
					{
						_logger.Info("Starting step: " + step.Name);
						step.Action();
						System.Windows.Forms.Application.DoEvents();
					}
					catch (LicenceException ex)
					{
						_logger.Fatal(step.Name, ex);

						// Invoke blocks the task until the dialog is dismissed and the splash is
						// closed; unlike the general case, this one offers no recovery.
						view.Dispatcher.Invoke(new Action(() =>
						{
							string message = string.Format("Wystąpił błąd podczas uruchamiania programu\nOperacja: {0}\n\n{1}", step.Name, ex.Message);

							MessageBox.ShowMessage(message, ex.Details, true, view);

							view.Close();
						}));
						// Rethrowing faults the task, which stops the remaining steps and, through
						// NotOnFaulted, skips the main-window continuation.
						throw;
					}
					catch (Exception ex)
					{
						_logger.Fatal(step.Name, ex);

						view.Dispatcher.Invoke(new Action(() =>
						{
							string message = string.Format
								("Wystąpił błąd podczas uruchamiania programu\nOperacja: {0}\n\n" +
									"Czy chcesz aby program wykonał próbę automatycznego rozwiązania problemu?", step.Name);
							string details =
								"Przyczyną problemów z uruchomieniem programu mogą być:\r\n" +
								"  - Niedostępny serwer bazy danych 'SQL Server'. Możesz wykonać próbę automatycznego rozwiązania problemu.\r\n" +
								"  - Niepoprawna konfiguracja programów antywirusowych. Jeśli bezpośrednio przed wystąpieniem błędu, były\r\n" +
								"    instalowane lub modyfikowane programy antywirusowe, sprawdź czy nie została zablokowana usługa \r\n" +
								"    'SQL Serwer' lub program 'Pawnshop.Gui.exe' i dokonaj ewentualnych zmian. \r\n" +
								"  - Niepoprawna instalacja programu (brak wymaganych komponentów). Możesz powtorzyć instalację programu.\r\n" +
								"---------------------------------------------------------------------------------------------------------\r\n" +
								ex.ToString();

							// onErrorAction runs only when it was supplied and the user agrees,
							// after the splash is closed, on the dispatcher thread.
							if (onErrorAction != null && MessageBox.ShowQuestion(message, details, view))
							{
								view.Close();
								onErrorAction(ex);
							}
							else
							{
								view.Close();
							}
						}));
						throw;
					}
				}
				// After the last step, the ending text and image are shown for one more interval.
				view.Dispatcher.BeginInvoke(new Action(() =>
				{
					CurrentStepName = endingInfo;
					CurrentStepImage = endingImage;
				}));
				Thread.Sleep(StepInterval);
			});
			#endregion

			#region continuation task
			startupTask.ContinueWith((t) =>
			{
				if (startupTask.Exception == null)
				{
					try
					{
						var mainWindow = new MainWindow();
						if (mainWindow.OnStartup())
						{
							// The splash stays open until the main window has loaded, so there is
							// no gap between the two windows.
							mainWindow.Loaded += (sender, args) => view.Close();
							Application.Current.MainWindow = mainWindow;
							mainWindow.Show();
						}
						else if (Application.Current != null)
						{
							// When OnStartup returns false, the application shuts down instead of
							// showing the main window.
							Application.Current.Shutdown();
						}
					}
					catch (Exception ex)
					{
						// Errors from creating or starting the main window are shown here and
						// close the splash, but are not rethrown.
						MessageBox.ShowError("Wystąpił błąd podczas uruchamiania programu", ex, view);
						view.Close();
					}
				}
			}, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
			#endregion

			startupTask.Start();
		}
	}
}
