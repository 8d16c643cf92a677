/*
 * Shows a live webcam preview in a dialog and returns a snapshot as JPEG bytes. The view model
 * lists DirectShow video input devices on initialization. Selecting a device stops any running
 * one, then opens and starts the new one. Each frame arrives on the capture thread, is turned into
 * a frozen BitmapImage and handed to the window, which shows it on the UI thread. Capturing stops
 * the device, encodes the shown image into Data and closes the dialog with a true result.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Drawing;
using System.Threading;
using AForge.Video.DirectShow;

namespace Ellenia.Core.Gui.Camera
{
    /// <summary>
    /// Interaction logic for CameraView.xaml
    /// </summary>
    public partial class CameraView : Window
    {
        public CameraView()
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Posts the assignment to the window's dispatcher without waiting, so it can be called
        /// from the capture thread; the bitmap must already be frozen.
        /// </summary>
        internal void SetImage(BitmapImage bi)
        {
            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                this.image1.Source = bi;
            }));
        }

        /// <summary>
        /// Returns null until a frame has been shown.
        /// </summary>
        internal BitmapImage GetImage()
        {
            return this.image1.Source as BitmapImage;
        }
    }

    public class CameraViewModel : Model.Base.DialogModel
    {
        public CameraViewModel()
            : base(new CameraView())
        {
            // The commands are created before SelectedDevice is set, because its setter raises
            // CanExecute on both of them.
            this.CaptureCommand = new Model.Base.DelegateCommand(OnCapture,() => this.Capturing);
            this.LoadFileCommand = new Model.Base.DelegateCommand(OnLoadFile);
            this.SettingCommand = new Model.Base.DelegateCommand(OnSettings, () => this.Capturing);
            // CaptureDevices is still null here, so the setter's device check fails and nothing is
            // opened.
            this.SelectedDevice = -1;
        }

        protected override void OnInitialize()
        {
            this.CaptureDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            if (this.CaptureDevices.Count > 0)
            {
                // Going through the setter opens and starts the first device.
                SelectedDevice = 0;
            }
            base.OnInitialize();
        }

        protected override void OnClosed()
        {
            if(this.Capturing)
            {
                this.DeviceInstance.Stop();
            }
            base.OnClosed();
        }

        public bool Capturing
        {
            get { return this.DeviceInstance?.IsRunning ?? false; }
        }

        public Model.Base.DelegateCommand SettingCommand
        {
            get;
            set;
        }

        private void OnSettings()
        {
            // A zero handle is passed as the property page's parent window.
            this.DeviceInstance.DisplayPropertyPage(new IntPtr());
        }

        public Model.Base.DelegateCommand LoadFileCommand
        {
            get;
            set;
        }

        private void OnLoadFile()
        {
            this.Data = null;
            this.View.DialogResult = true;
            this.View.Close();
        }
        
        public Model.Base.DelegateCommand CaptureCommand
        {
            get;
            set;
        }

        private void OnCapture()
        {
            if (this.Capturing)
            {
                // Stopping first means the image read back is the last frame the dispatcher
                // applied to the window.
                this.DeviceInstance.Stop();

                using (MemoryStream ms = new MemoryStream())
                {
                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create((this.View as CameraView).GetImage()));

                    encoder.Save(ms);
                    this.Data = ms.GetBuffer();
                }
            }
            else
            {
                this.Data = null;
            }

            this.View.DialogResult = true;
            this.View.Close();
        }

        private VideoCaptureDevice DeviceInstance
        {
            get;
            set;
        }

        public FilterInfoCollection CaptureDevices
        {
            get;
            set;
        }

        private int _selectedDevice = 0;
        public int SelectedDevice
        {
            get { return this._selectedDevice; }
            set 
            { 
                this.SetProperty(ref this._selectedDevice, value, () => this.SelectedDevice);
                OnDeviceChanged();
            }
        }

        public string Status
        {
            // Gives one message while no device is selected, another while a device is selected
            // but not yet running, and null once it runs.
            get { return (this.SelectedDevice >= 0) ? ((!this.Capturing) ? "łączenie..." : null) : "Nie połączono z kamerką"; }
        }

        private void OnDeviceChanged()
        {
            this.OnPropertyChanged(() => this.Status);
            if (this.DeviceInstance?.IsRunning == true)
            {
                this.DeviceInstance.Stop();
            }
            // Opens a device only when the list exists and holds that index; otherwise
            // DeviceInstance keeps any previous device, now stopped.
            if (this.CaptureDevices?.Count > this.SelectedDevice)
            {
                this.DeviceInstance = new VideoCaptureDevice(this.CaptureDevices[this.SelectedDevice].MonikerString);
                this.DeviceInstance.VideoResolution = GetVideoResolution();
                this.DeviceInstance.NewFrame += new AForge.Video.NewFrameEventHandler(FinalFrame_NewFrame);
                this.DeviceInstance.Start();
            }
            // Capturing has no setter, so bindings and command states are refreshed by hand.
            this.OnPropertyChanged(() => this.Capturing);
            this.OnPropertyChanged(() => this.Status);
            this.CaptureCommand.RaiseCanExecuteCommand();
            this.SettingCommand.RaiseCanExecuteCommand();
        }

        public byte[] Data
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs on the capture thread for each frame. The frame is cloned and written as BMP into a
        /// stream that the BitmapImage reads. Freezing the image lets the UI thread use it even
        /// though it was created on this thread.
        /// </summary>
        void FinalFrame_NewFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
        {
            var stream = new MemoryStream();
            using (var bitmap = (Bitmap)eventArgs.Frame.Clone())
            {
                bitmap.Save(stream, ImageFormat.Bmp);
            }
            stream.Seek(0L, SeekOrigin.Begin);

            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            image.Freeze();

            (this.View as CameraView).SetImage(image);
        }

        /// <summary>
        /// Prefers exactly 640x480. Otherwise it takes the largest mode, by width plus height, that
        /// fits within 640x480, and failing that the largest mode overall. For example, modes
        /// 320x240 and 1280x720 give 320x240, and modes 1280x720 and 1920x1080 give 1920x1080.
        /// Returns null when the device reports no modes.
        /// </summary>
        private VideoCapabilities GetVideoResolution()
        {
            var minFrameSize = new System.Drawing.Size(640, 480);
            var result = this.DeviceInstance.VideoCapabilities.FirstOrDefault(x => x.FrameSize == minFrameSize);
            if (result == null)
            {
                result = this.DeviceInstance.VideoCapabilities.OrderByDescending(x => x.FrameSize.Width + x.FrameSize.Height)
                    .FirstOrDefault(x => x.FrameSize.Width <= minFrameSize.Width && x.FrameSize.Height <= minFrameSize.Height)
                    ?? this.DeviceInstance.VideoCapabilities.OrderByDescending(x => x.FrameSize.Width + x.FrameSize.Height)
                    .FirstOrDefault();
            }
            return result;
        }
    }
}
