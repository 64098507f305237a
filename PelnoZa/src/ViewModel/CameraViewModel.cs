/*
 * Backs a webcam view. When the view loads, it lists the video devices, sets a 320 by 240 preview
 * size and selects the first device, or none if the list is empty. The snapshot command turns the
 * current SnapshotBitmap into a WPF ImageSource in SnapshotTaken; this class never assigns
 * SnapshotBitmap itself. Every setter raises a change notification, even when the value is
 * unchanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing.Imaging;
using PelnoZa.View.UserControls.ModuleControls.Video;
using System.Windows.Media;
using System.Drawing;

namespace PelnoZa.ViewModel
{
    public class CameraViewModel : ViewModelBase
    {
        #region Fields

        private int videoPreviewWidth;
        private int videoPreviewHeight;
        private MediaInformation selectedVideoDevice;
        private ImageSource snapshotTaken;
        private Bitmap snapshotBitmap;
        private IEnumerable<MediaInformation> mediaDeviceList;

        /// <summary>
        /// Created on first read by the getter below, so every later read returns the same command.
        /// </summary>
        private RelayCommand loadedCommand;

        private RelayCommand snapshotCommand;

        #endregion

        #region Properties

        public int VideoPreviewWidth
        {
            get
            {
                return videoPreviewWidth;
            }
            set
            {
                videoPreviewWidth = value;
                this.RaisePropertyChanged(() => this.VideoPreviewWidth);
            }
        }

        public int VideoPreviewHeight
        {
            get
            {
                return videoPreviewHeight;
            }
            set
            {
                videoPreviewHeight = value;
                this.RaisePropertyChanged(() => this.VideoPreviewHeight);
            }
        }

        public MediaInformation SelectedVideoDevice
        {
            get
            {
                return selectedVideoDevice;
            }
            set
            {
                selectedVideoDevice = value;
                this.RaisePropertyChanged(() => this.SelectedVideoDevice);
            }
        }

        public System.Windows.Media.ImageSource SnapshotTaken
        {
            get
            {
                return snapshotTaken;
            }
            set
            {
                snapshotTaken = value;
                this.RaisePropertyChanged(() => this.SnapshotTaken);
            }
        }

        public Bitmap SnapshotBitmap
        {
            get
            {
                return snapshotBitmap;
            }
            set
            {
                snapshotBitmap = value;
                this.RaisePropertyChanged(() => this.SnapshotBitmap);
            }
        }

        public IEnumerable<MediaInformation> MediaDeviceList
        {
            get
            {
                return mediaDeviceList;
            }
            set
            {
                mediaDeviceList = value;
                this.RaisePropertyChanged(() => this.MediaDeviceList);
            }
        }

        #endregion

        #region Commands

        public RelayCommand LoadedCommand
        {
            get
            {
                if (loadedCommand == null)
                    loadedCommand = new RelayCommand(OnWindowLoaded);

                return loadedCommand;
            }
        }

        public RelayCommand SnapshotCommand
        {
            get
            {
                if (snapshotCommand == null)
                    snapshotCommand = new RelayCommand(OnSnapshot);

                return snapshotCommand;
            }
        }

        #endregion

        /// <summary>
        /// Runs through LoadedCommand. Each call reloads the list and resets the preview size and
        /// selection.
        /// </summary>
        public void OnWindowLoaded()
        {
            // The sequence is enumerated once by Count() and again by ElementAt(0) below.
            MediaDeviceList = WebcamDevice.GetVideoDevices;
           
            VideoPreviewWidth = 320;
            VideoPreviewHeight = 240;

            if (MediaDeviceList.Count() > 0)
            {
                SelectedVideoDevice = MediaDeviceList.ElementAt(0);
            }
            else
            {
                SelectedVideoDevice = null;
            }
        }

        /// <summary>
        /// SnapshotBitmap must be set first, because a null bitmap makes the Save call in
        /// ConvertToImageSource throw.
        /// </summary>
        private void OnSnapshot()
        {
            SnapshotTaken = ConvertToImageSource(SnapshotBitmap);
        }

        /// <summary>
        /// Bridges System.Drawing and System.Windows.Media: the GDI+ bitmap is encoded to PNG in
        /// memory, and ImageSourceConverter decodes those bytes into a WPF image.
        /// </summary>
        public static System.Windows.Media.ImageSource ConvertToImageSource(Bitmap bitmap)
        {
            var converter = new System.Windows.Media.ImageSourceConverter();
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // ToArray copies the encoded bytes out before the using block disposes the stream.
                var bytes = stream.ToArray();
                // ConvertFrom 인자변경 Stream에서 Bytes로
                return (System.Windows.Media.ImageSource)converter.ConvertFrom(bytes);
            }
        }
    }
}
