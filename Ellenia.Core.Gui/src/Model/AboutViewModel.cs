/*
 * Backs the About dialog. On initialize it shows the entry assembly's product name and four-part
 * version, and it starts a background update check only when a validation callback was passed to
 * Show. The check runs on a Task, and its continuation moves to the view's dispatcher. There it
 * sets the status text, reveals the update button and runs the callback against the version that
 * was found. The _update field links the check to UpdateCommand: a remaining update is downloaded,
 * launched and the application shut down, and otherwise a web page opens.
 */
namespace Ellenia.Core.Gui.Model
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Core.Gui.View;
    using Ellenia.Core.Services.Model;

    public class AboutViewModel : DialogModel
    {
        private string _appVersion;

        private string _appName;

        private string _info;

        private bool _operationStarted;

        private bool _updateVisible;

        private string _updateInfo;

        /// <summary>
        /// Result of the last check. It is null when no update was found, when CheckUpdates threw
        /// before assigning it, or when the validation callback rejected it. OnUpdate reads it to
        /// choose between installing and opening the web page.
        /// </summary>
        private Update _update;

        public AboutViewModel() : base(new AboutView())
        {
            SendMailCommand = new DelegateCommand(OnSendMail);
            OpenWwwCommand = new DelegateCommand(OnOpenWww);
            this.UpdateCommand = new DelegateCommand(this.OnUpdate);
        }

        protected override void OnInitialize()
        {
            var sourceAssembly = Assembly.GetEntryAssembly();
            var version = FileVersionInfo.GetVersionInfo(sourceAssembly.Location);
            this.AppName = version.ProductName;
            // ToString(4) always prints all four parts, so 1.2 is shown as 1.2.0.0.
            this.AppVersion = sourceAssembly.GetName().Version.ToString(4);

            // The check runs only if ValidateAction was set, which only this class's Show overload
            // does before calling base.Show.
            if (this.ValidateAction != null)
            {
                this.OnCheckUpdates();
            }

            base.OnInitialize();
        }

        /// <summary>
        /// Passing null, the default, skips the update check and makes ShowUpdates false.
        /// </summary>
        public bool Show(Action<Version> validateAction = null)
        {
            this.ValidateAction = validateAction;
            return base.Show();
        }

        private Action<Version> ValidateAction { get; set; }

        public bool ShowUpdates => this.ValidateAction != null;

        public string AppVersion
        {
            get { return this._appVersion; }
            set { this.SetProperty(ref this._appVersion, value, () => this.AppVersion); }
        }

        public string AppName
        {
            get { return this._appName; }
            set { this.SetProperty(ref this._appName, value, () => this.AppName); }
        }

        public string Info
        {
            get { return this._info; }
            set { this.SetProperty(ref this._info, value, () => this.Info); }
        }

        public bool OperationStarted
        {
            get { return this._operationStarted; }
            set { this.SetProperty(ref this._operationStarted, value, () => this.OperationStarted); }
        }

        public bool UpdateVisible
        {
            get { return this._updateVisible; }
            set { this.SetProperty(ref this._updateVisible, value, () => this.UpdateVisible); }
        }

        public string UpdateInfo
        {
            get { return this._updateInfo; }
            set { this.SetProperty(ref this._updateInfo, value, () => this.UpdateInfo); }
        }

        public DelegateCommand SendMailCommand { get; private set; }

        private void OnSendMail()
        {
            Process.Start("mailto:office@vendor.example");
        }

        public DelegateCommand OpenWwwCommand { get; private set; }

        private void OnOpenWww()
        {
            Process.Start("http://www.vendor.example");
        }

        public DelegateCommand UpdateCommand { get; private set; }

        private void OnUpdate()
        {
            if (this._update != null)
            {
                // The download keeps the update's own file name inside the temp folder, and
                // FileMode.Create overwrites any file already there.
                var file = string.Format("{0}\\{1}", Path.GetTempPath(), this._update.FileName);
                using (var stream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite))
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        // The payload is fetched and written inside both using blocks, so the file
                        // is complete and closed before Process.Start runs it below.
                        var data = ServiceLocator.GetService<IUpdatesService>().GetUpdate(this._update);
                        writer.Write(data);
                    } // using
                } // using
                // Starts the downloaded file with a silent switch and the current Folders.Instance
                // value, then shuts this application down.
                Process.Start(new ProcessStartInfo { FileName = file, Arguments = "/SILENT /INSTANCE=" + Folders.Instance });

                Application.Current.Shutdown();
            }
            else
            {
                // Runs when no update is held, including one the validation callback rejected.
                Process.Start("http://www.vendor.example/zamow-lombard.html");
            }
        }

        private void OnCheckUpdates()
        {
            this.OperationStarted = true;
            this.Info = "Proszę czekać, wyszukiwanie aktualizacji";

            var task = new Task(() =>
                {
                    // Clearing first means a throwing CheckUpdates leaves _update null rather than
                    // keeping an earlier result.
                    this._update = null;
                    var service = ServiceLocator.GetService<IUpdatesService>();
                    this._update = service.CheckUpdates(Assembly.GetEntryAssembly().GetName().Version, License.Current);
                }); // task
            // The continuation runs whether the task succeeded or faulted. Property changes and
            // the error box are dispatched to the view's dispatcher.
            task.ContinueWith(
                t => this.View.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OperationStarted = false;
                    if (task.Exception != null)
                    {
                        this.Info = "Błąd sprawdzania aktualizacji programu";
                        Base.MessageBox.ShowError("Wystąpił błąd podczas operacji sprawdzania aktualizacji programu.", task.Exception);
                    }
                    else
                    {
                        if (this._update == null)
                        {
                            this.Info = "Posiadasz aktualną wersję programu";
                        }
                        else
                        {
                            this.UpdateVisible = true;
                            this.Info = "Dostępna nowa wersja programu: " + this._update.Version.ToString(4);
                            try
                            {
                                // The callback rejects a version by throwing. Any exception
                                // relabels the button and clears _update, so UpdateCommand falls
                                // back to the web page while UpdateVisible stays true.
                                this.ValidateAction?.Invoke(this._update.Version);
                                this.UpdateInfo = "Aktualizuj program";
                            }
                            catch (Exception)
                            {
                                this.UpdateInfo = "Zamów aktualizacje";
                                this._update = null;
                            }
                        }
                    }
                })), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            // The task is started only after the continuation is attached.
            task.Start();
        }
    }
}
