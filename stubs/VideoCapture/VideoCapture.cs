// Stand-in for the webcam driver and the video encoder (the client was written for a DirectShow
// capture library and an FFmpeg file writer, neither to be had here). It knows cameras only as
// the video device nodes a Linux machine offers (/dev/video*); elsewhere, and on a machine without
// a camera, it finds none. A Recorder copies what the device node yields, as it comes, into its
// file; nothing is encoded, and without a camera nothing is recorded or written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace VideoCapture
{
    /// <summary>
    /// One camera of this machine.
    /// </summary>
    public class CaptureDevice
    {
        public CaptureDevice(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        /// <summary>
        /// The cameras of this machine, in the order of their device nodes.
        /// </summary>
        public static IList<CaptureDevice> FindAll()
        {
            var devices = new List<CaptureDevice>();
            if (!Directory.Exists("/dev"))
            {
                return devices;
            }

            var paths = Directory.GetFiles("/dev", "video*");
            Array.Sort(paths, StringComparer.Ordinal);
            foreach (var path in paths)
            {
                var node = System.IO.Path.GetFileName(path);
                var nameFile = "/sys/class/video4linux/" + node + "/name";
                var name = File.Exists(nameFile) ? File.ReadAllText(nameFile).Trim() : node;
                devices.Add(new CaptureDevice(name, path));
            }
            return devices;
        }
    }

    /// <summary>
    /// Records one camera into one file, from the constructor until Stop.
    /// </summary>
    public sealed class Recorder
    {
        private readonly CaptureDevice device;
        private readonly FileStream output;
        private readonly Thread thread;
        private volatile bool stopped;

        /// <summary>
        /// Creates the file (replacing one of that name only when overwrite is set; otherwise an
        /// existing file makes this throw) and starts recording into it.
        /// </summary>
        public Recorder(CaptureDevice device, string fileName, bool overwrite)
        {
            this.device = device;
            output = new FileStream(fileName, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write);
            FileName = fileName;
            thread = new Thread(Record) { IsBackground = true };
            thread.Start();
        }

        public string FileName { get; private set; }

        /// <summary>
        /// Ends the recording and closes the file; later calls do nothing.
        /// </summary>
        public void Stop()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            thread.Join(TimeSpan.FromSeconds(2));
            output.Dispose();
        }

        private void Record()
        {
            try
            {
                using (var source = new FileStream(device.Path, FileMode.Open, FileAccess.Read))
                {
                    var buffer = new byte[64 * 1024];
                    int read;
                    while (!stopped && (read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ObjectDisposedException)
            {
                // The camera is gone, busy or can't be read this way, or Stop closed the file:
                // the recording ends with what was written.
            }
        }
    }
}
