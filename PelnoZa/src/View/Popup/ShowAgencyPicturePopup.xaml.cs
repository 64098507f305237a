/*
 * Shows the signed-in member's four attached photos as clickable 150-pixel buttons and lets the
 * user replace or enlarge each one. Each button's Tag holds its slot number from 1 to 4, which
 * ties it to both atchPhotoN and the matching picN field. Choosing to replace a photo opens a file
 * dialog, stores the chosen file in picN and previews it at once. Nothing is uploaded until Save,
 * which passes all four fields to UserManager.UpdateAgencyMemberPhoto. Slots never replaced are
 * passed as null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelnoZa.Management;
using PelnoZa.RESTful;
using PelnoZa.View.ViewModel;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// ShowAgencyPicturePopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShowAgencyPicturePopup : Window
    {
        /// <summary>
        /// Hold the local files picked in this dialog, one per slot, and stay null until a file is
        /// chosen for that slot.
        /// </summary>
        private System.IO.FileInfo pic1, pic2, pic3, pic4;

        public ShowAgencyPicturePopup()
        {
            InitializeComponent();
            // The calls below add the buttons to PictureContainer in slot order 1, 2, 3, 4.
            InitImages();
        }

        private void InitImages()
        {
            this.AddImage(UserManager.Instance.MemberInfo.atchPhoto1, 1);
            this.AddImage(UserManager.Instance.MemberInfo.atchPhoto2, 2);
            this.AddImage(UserManager.Instance.MemberInfo.atchPhoto3, 3);
            this.AddImage(UserManager.Instance.MemberInfo.atchPhoto4, 4);
        }

        /// <summary>
        /// Builds the nesting Button &gt; Border &gt; Grid &gt; Image; Button_Click depends on this
        /// exact nesting to find the Image when it swaps the preview.
        /// </summary>
        private void AddImage(string imageUrl, int index) 
        {
            Border border = new Border()
            {
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1)
            };

            Grid grid = new Grid();
            border.Child = grid;

            Image image = new Image()
            {
                Stretch = Stretch.Uniform
            };
            grid.Children.Add(image);

            BitmapImage bitmapImage;

            if (!String.IsNullOrWhiteSpace(imageUrl))
            {
                bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // The stored photo value is appended to the server image base URL, e.g. base +
                // "a.jpg".
                bitmapImage.UriSource = new Uri(RESTUrls.AGENCY_IMAGE_URL_BASE + imageUrl);
                // Decodes the image only 150 pixels wide, matching the button width, so large
                // photos are not fully decoded.
                bitmapImage.DecodePixelWidth = 150;
                bitmapImage.EndInit();
            }
            else
            {
                // A null or blank photo name shows the bundled placeholder. The pack URI needs the
                // image to be built into the PelnoZa assembly as a resource.
                bitmapImage = new BitmapImage(new Uri("pack://application:,,,/PelnoZa;component/images/noimage.png", UriKind.Absolute));
            }

            image.Source = bitmapImage;

            Button button = new Button()
            {
                Background = Brushes.Gray,
                Content = border,
                Width = 150,
                Height = 150,
            };
            button.Click += Button_Click;
            // The slot number is stored boxed in Tag and unboxed with an (int) cast in
            // Button_Click.
            button.Tag = index;
            button.Margin = new Thickness(10);
            // Takes the button style from this window's resources; if no such resource exists, the
            // "as" cast leaves Style null.
            button.Style = this.Resources["NoEffectButton"] as Style;

            PictureContainer.Children.Add(button);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Yes means replace the photo, and No means open the large viewer.
            int num = (int)(sender as Button).Tag;

            if (MessageBox.Show("이미지룰 변경 하시겠습니까?\n'아니요'를 선택하면 이미지를 크게 볼 수 있습니다.", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Button button = sender as Button;

                Microsoft.Win32.OpenFileDialog fd = new Microsoft.Win32.OpenFileDialog();
                // ShowDialog returns null or false when the dialog is cancelled, and in that case
                // nothing changes.
                if (fd.ShowDialog(this) == true)
                {
                    if (num == 1)
                        pic1 = new System.IO.FileInfo(fd.FileName);
                    else if (num == 2)
                        pic2 = new System.IO.FileInfo(fd.FileName);
                    else if (num == 3)
                        pic3 = new System.IO.FileInfo(fd.FileName);
                    else if (num == 4)
                        pic4 = new System.IO.FileInfo(fd.FileName);

                    // The preview is read straight from the chosen file, so it shows before
                    // anything is saved.
                    var fs = new System.IO.FileStream(fd.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = fs;
                    bitmapImage.EndInit();

                    ((((button.Content as Border).Child as Grid).Children[0] as Image)).Source = bitmapImage;
                }
            }
            else // picture viewer
            {
                // For each slot, a file picked in this dialog takes precedence over the server
                // photo name. For example, if slot 2 was replaced, the viewer gets pic2's full
                // local path. This value may be null or blank when the slot has no photo and
                // nothing was picked.
                string imgUrl = null; // image url or local path

                if (num == 1)
                {
                    if (pic1 != null)
                        imgUrl = pic1.FullName;
                    else
                        imgUrl = UserManager.Instance.MemberInfo.atchPhoto1;
                }
                else if (num == 2)
                {
                    if (pic2 != null)
                        imgUrl = pic2.FullName;
                    else
                        imgUrl = UserManager.Instance.MemberInfo.atchPhoto2;
                }
                else if (num == 3)
                {
                    if (pic3 != null)
                        imgUrl = pic3.FullName;
                    else
                        imgUrl = UserManager.Instance.MemberInfo.atchPhoto3;
                }
                else if (num == 4)
                {
                    if (pic4 != null)
                        imgUrl = pic4.FullName;
                    else
                        imgUrl = UserManager.Instance.MemberInfo.atchPhoto4;
                }

                // Sets this window as the owner so the viewer opens modally over it.
                new ImageViewPopup(imgUrl, ImageViewPopup.PictureType.AGENCY) { Owner = Window.GetWindow(this) }.ShowDialog();
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // The same userId is passed as both of the first two arguments, followed by the four
            // slot files.
            if (UserManager.Instance.UpdateAgencyMemberPhoto(UserManager.Instance.MemberInfo.userId, UserManager.Instance.MemberInfo.userId, pic1, pic2, pic3, pic4))
            {
                MessageBox.Show("저장 성공");
                this.DialogResult = true;
            }
            else
            {
                // On failure the dialog stays open, and the picked files are kept so the user can
                // try again.
                MessageBox.Show("저장 실패");
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
