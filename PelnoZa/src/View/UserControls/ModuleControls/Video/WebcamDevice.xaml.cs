using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using PelnoZa.ViewModel;
using VideoCapture;

namespace PelnoZa.View.UserControls.ModuleControls.Video
{
    /// <summary>
    /// The camera of an order intake: shows which camera its CameraViewModel selected and records
    /// it into the file StartRecord is given.
    /// </summary>
    public partial class WebcamDevice : UserControl
    {
        private Recorder recorder;

        public WebcamDevice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cameras of this machine; empty when it has none.
        /// </summary>
        public static IEnumerable<MediaInformation> GetVideoDevices
        {
            get { return CaptureDevice.FindAll().Select(device => new MediaInformation(device)).ToList(); }
        }

        /// <summary>
        /// The full path of the file being (or last) recorded; null when StartRecord found no
        /// camera.
        /// </summary>
        public string RecordingFileName { get; private set; }

        /// <summary>
        /// Records the CameraViewModel's selected camera (or else the first one) into fileName,
        /// creating its folder. With no camera nothing is recorded and RecordingFileName stays
        /// null. overwrite replaces an existing file of that name; without it such a file makes
        /// this throw.
        /// </summary>
        public void StartRecord(string fileName, bool overwrite)
        {
            StopRecord();
            RecordingFileName = null;

            var model = DataContext as CameraViewModel;
            var device = model != null && model.SelectedVideoDevice != null
                ? model.SelectedVideoDevice : GetVideoDevices.FirstOrDefault();
            if (device == null)
            {
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            recorder = new Recorder(device.Device, fileName, overwrite);
            RecordingFileName = fileName;
        }

        /// <summary>
        /// Ends the recording and closes its file; RecordingFileName still names it.
        /// </summary>
        public void StopRecord()
        {
            if (recorder != null)
            {
                recorder.Stop();
                recorder = null;
            }
        }
    }
}
