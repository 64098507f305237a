/*
 * Adds one 300 by 300 tile per non-blank photo name, in slot order, and loads each picture from
 * the server's order image folder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Shows the photos stored with an order item (userPhoto1 to 5, file names under the order
    /// image folder of the server). Empty slots are left out.
    /// </summary>
    public partial class ShowPicturePopup : Window
    {
        public ShowPicturePopup(OrderDetailVO orderDetail)
        {
            InitializeComponent();

            // Slots are read from 1 to 5, so tiles keep that order. A blank slot leaves no gap.
            AddImage(orderDetail.userPhoto1);
            AddImage(orderDetail.userPhoto2);
            AddImage(orderDetail.userPhoto3);
            AddImage(orderDetail.userPhoto4);
            AddImage(orderDetail.userPhoto5);
        }

        private void AddImage(string imageUrl)
        {
            if (String.IsNullOrWhiteSpace(imageUrl))
            {
                return;
            }

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // The stored name is joined straight onto ORDER_IMAGE_URL_BASE, so "a.jpg" loads that
            // base followed by "a.jpg".
            bitmapImage.UriSource = new Uri(RESTUrls.ORDER_IMAGE_URL_BASE + imageUrl);
            bitmapImage.EndInit();

            // Uniform stretch keeps each photo's aspect ratio inside its fixed 300 by 300 box.
            PictureContainer.Children.Add(new Image()
            {
                Source = bitmapImage,
                Stretch = Stretch.Uniform,
                Width = 300,
                Height = 300,
                Margin = new Thickness(10)
            });
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
