// Stand-in for AForge.Video / AForge.Video.DirectShow (DirectShow video capture), as far as
// Core.Gui's CameraView uses them. It lists one camera, which offers 640x480 and 320x240 and,
// while running, sends a grey frame every 100 ms, showing the time, to NewFrame on a thread of
// its own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        public Bitmap Frame { get; }
    }
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; }
        public string MonikerString { get; }
    }

    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
        {
            // One fixed device is listed for the video input category and none for any other,
            // where AForge lists the DirectShow devices present on the machine.
            if (category == FilterCategory.VideoInputDevice)
                Add(new FilterInfo("Kamera zastępcza", "stand-in-camera"));
        }
    }

    public class VideoCapabilities
    {
        public VideoCapabilities(Size frameSize)
        {
            FrameSize = frameSize;
        }

        public Size FrameSize { get; }
    }

    public class VideoCaptureDevice
    {
        private Thread _thread;
        private volatile bool _stop;

        /// <summary>
        /// The moniker is ignored in this stub; AForge opens the device it names.
        /// </summary>
        public VideoCaptureDevice(string deviceMoniker)
        {
        }

        public event NewFrameEventHandler NewFrame;

        public VideoCapabilities[] VideoCapabilities { get; } =
        {
            new VideoCapabilities(new Size(640, 480)),
            new VideoCapabilities(new Size(320, 240))
        };

        public VideoCapabilities VideoResolution { get; set; }

        public bool IsRunning => _thread != null && _thread.IsAlive;

        public void Start()
        {
            if (IsRunning) return;
            _stop = false;
            _thread = new Thread(Run) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _stop = true;
            _thread?.Join();
        }

        /// <summary>The device's settings dialog; the stand-in has none.</summary>
        public void DisplayPropertyPage(IntPtr parentWindow)
        {
        }

        /// <summary>
        /// Frames are drawn, not captured, at the chosen resolution or else the first listed one.
        /// </summary>
        private void Run()
        {
            var size = (VideoResolution ?? VideoCapabilities[0]).FrameSize;
            while (!_stop)
            {
                using (var frame = new Bitmap(size.Width, size.Height))
                {
                    using (var g = Graphics.FromImage(frame))
                    {
                        g.Clear(Color.Gray);
                        g.DrawString(DateTime.Now.ToLongTimeString(), SystemFonts.DefaultFont, Brushes.White, 10, 10);
                    }
                    NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
                }
                Thread.Sleep(100);
            }
        }
    }
}
