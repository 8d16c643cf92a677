/*
 * Shows a splash window and runs queued startup steps in order on a background task, updating the
 * shown step name and image before each one. Steps are added with AddStep, which returns the view
 * model for chaining; Start then opens the view and launches the task. A failing step closes the
 * window and ends the run. An update-required failure starts the installer, a licence failure
 * shows its message, and any other failure may hand the exception to onErrorAction. When every
 * step passes, onSuccessAction receives the window on the caller's synchronization context.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using Ellenia.Core.Services.Model;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Core.Gui.Model
{
    /// <summary>
    /// Class SplashScreenViewModel
    /// </summary>
    public class SplashScreenViewModel : ViewModel
    {
        private readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(SplashScreenViewModel));

        /// <summary>
        /// Milliseconds slept after showing the window and after each label change, so the UI
        /// thread has time to draw the new text before work continues.
        /// </summary>
        private const int StepInterval = 50;

        string _currentStepName;
        string _currentStepImage;

        /// <summary>
        /// initialInfo and initialImage are shown until the first step begins. The margin cannot
        /// change after construction.
        /// </summary>
        public SplashScreenViewModel(string splashImage, Thickness margin, string initialInfo = null, string initialImage = null)
        {
            SplashImage = splashImage;
            Steps = new List<StepInfo>();

            CurrentStepName = initialInfo;
            CurrentStepImage = initialImage;
            Margin = margin;
        }

        /// <summary>
        /// Steps run in the order they were added.
        /// </summary>
        IList<StepInfo> Steps { get; set; }

        public string CurrentStepName
        {
            get { return _currentStepName; }
            set { SetProperty(ref _currentStepName, value, () => CurrentStepName); }
        }

        public string CurrentStepImage
        {
            get { return _currentStepImage; }
            set { SetProperty(ref _currentStepImage, value, () => CurrentStepImage); }
        }

        public Thickness Margin { get; private set; }

        public string SplashImage { get; set; }

        /// <summary>
        /// Returns this, so several steps can be chained before Start.
        /// </summary>
        public SplashScreenViewModel AddStep(Action action, string info = null, string image = null)
        {
            Steps.Add(new StepInfo { Action = action, Name = info, Image = image });
            return this;
        }

        /// <summary>
        /// Expects to be called on the UI thread. The window is created and shown here, and the
        /// success continuation is scheduled with FromCurrentSynchronizationContext, which needs
        /// the caller's context.
        /// </summary>
        public void Start(string endingInfo = null, string endingImage = null, Action<Window> onSuccessAction = null, Action<Exception> onErrorAction = null)
        {
            var view = new View.SplashScreenView
            {
                DataContext = this
            };

            view.Show();
            Thread.Sleep(StepInterval);

            // Steps run off the UI thread, so every change to the window or to bound properties
            // goes through view.Dispatcher.
            var startupTask = new Task(() =>
            {
                {
                    foreach (var step in Steps)
                    {
                        // BeginInvoke queues the label change without waiting. The sleep after it
                        // gives the UI thread time to apply the change before the step's work
                        // starts.
                        view.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CurrentStepName = step.Name;
                            CurrentStepImage = step.Image;
                        }));
                        Thread.Sleep(StepInterval);

                        try
                        {
                            _logger.Info("Starting step: " + step.Name);
                            // The step's action runs on the background thread, so any UI work
                            // inside it must do its own dispatching.
                            step.Action();
                            System.Windows.Forms.Application.DoEvents();
                        }
                        catch (UpdateRequiredException exc)
                        {
                            _logger.Warn(step.Name, exc);

                            // Invoke waits while the window closes and the installer at UpdatePath
                            // starts, with silent arguments and the Folders.Instance value. The
                            // rethrow then faults the task, so the success continuation is
                            // skipped.
                            view.Dispatcher.Invoke(new Action(() =>
                            {
                                view.Close();
                                Process.Start(new ProcessStartInfo
                                {
                                    FileName = exc.UpdatePath,
                                    Arguments = "/SILENT /INSTANCE=" + Folders.Instance
                                });
                            }));
                            throw;
                        }
                        catch (LicenceException exc)
                        {
                            _logger.Fatal(step.Name, exc);

                            // Shows the licence message with the step name and the exception's
                            // Details, then closes the window before the rethrow ends the run.
                            view.Dispatcher.Invoke(new Action(() =>
                            {
                                MessageBox.ShowMessage(Resources.APP_SPLASH_ERROR + "\n" +
                                    Resources.APP_SPLASH_OPERATION + " " + step.Name + "\n\n" + exc.Message, exc.Details, true, view);
                                view.Close();
                            }));
                            throw;
                        }
                        catch (Exception exc)
                        {
                            _logger.Fatal(step.Name, exc);

                            // The repair question is asked only when onErrorAction is given. On
                            // yes, the window closes and the handler receives the exception. On
                            // no, or when there is no handler, the window just closes. The details
                            // text includes the full exception.
                            view.Dispatcher.Invoke(new Action(() =>
                            {
                                var message = Resources.APP_SPLASH_ERROR + "\n" + Resources.APP_SPLASH_OPERATION + " " + step.Name + "\n\n" + Resources.APP_SPLASH_REPAIR_QUESTION;
                                var details = string.Format("{0}\n{1}", Resources.APP_SPLASH_ERROR_DETAILS, exc);
                                if (onErrorAction != null && MessageBox.ShowQuestion(message, details, view))
                                {
                                    view.Close();
                                    onErrorAction(exc);
                                }
                                else
                                {
                                    view.Close();
                                }
                            }));
                            // Rethrowing faults the task and skips any remaining steps.
                            throw;
                        }
                    }
                }

                // Reached only after every step succeeded. Shows the ending text, then waits one
                // interval before the task completes.
                view.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CurrentStepName = endingInfo;
                    CurrentStepImage = endingImage;
                }));
                Thread.Sleep(StepInterval);
            });

            // With NotOnFaulted, this continuation is cancelled instead of run when a step threw,
            // so the Exception check repeats that guard. It runs on the context that called Start.
            // An exception from onSuccessAction is shown to the user and closes the window.
            startupTask.ContinueWith(t =>
            {
                if (startupTask.Exception == null)
                {
                    try
                    {
                        if (onSuccessAction != null)
                            onSuccessAction(view);
                    }
                    catch (Exception exc)
                    {
                        MessageBox.ShowError(Resources.APP_SPLASH_ERROR, exc, view);
                        view.Close();
                    }
                }
            }, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            startupTask.Start();
        }

        /// <summary>
        /// Holds one queued step: its display name, its image, and the work to run.
        /// </summary>
        private class StepInfo
        {
            public string Name { get; set; }

            public string Image { get; set; }

            public Action Action { get; set; }
        }
    }
}
