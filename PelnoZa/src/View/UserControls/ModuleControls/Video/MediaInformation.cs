using VideoCapture;

namespace PelnoZa.View.UserControls.ModuleControls.Video
{
    /// <summary>
    /// One video device (camera) of this machine, as WebcamDevice.GetVideoDevices lists it.
    /// </summary>
    public class MediaInformation
    {
        internal MediaInformation(CaptureDevice device)
        {
            Device = device;
        }

        internal CaptureDevice Device { get; private set; }

        public string Name { get { return Device.Name; } }
    }
}
