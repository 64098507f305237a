using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using PelnoZa.RESTful;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Shows one picture at full window size. The picture is either a full local path (a file just
    /// picked) or a name stored on the server; AGENCY names lie under the shop photo folder. A null
    /// or empty name shows nothing.
    /// </summary>
    public partial class ImageViewPopup : Window
    {
        public enum PictureType { AGENCY }

        public ImageViewPopup(string imageUrl, PictureType type)
        {
            InitializeComponent();

            if (String.IsNullOrWhiteSpace(imageUrl))
            {
                return;
            }

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = Path.IsPathRooted(imageUrl) ? new Uri(imageUrl) : new Uri(RESTUrls.AGENCY_IMAGE_URL_BASE + imageUrl);
            bitmapImage.EndInit();
            PictureImage.Source = bitmapImage;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
