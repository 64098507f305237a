/*
 * Window that only loads its XAML-defined content, and whose exit menu button closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// CollectCallPopup_New.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CollectCallPopup_New : Window
    {
        public CollectCallPopup_New()
        {
            InitializeComponent();
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
