/*
 * Lets the user edit a money book memo; after the dialog returns true the caller reads the edited
 * text from moneyBookMemo, while closing through exit leaves it as passed in.
 */
using PelnoZa.VO;
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// SetMoneyBookMemoPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetMoneyBookMemoPopup : Window
    {
        public string moneyBookMemo;

        public SetMoneyBookMemoPopup(string moneyBookMemo)
        {
            InitializeComponent();
            this.moneyBookMemo = moneyBookMemo;
            this.MemoContents.Text = moneyBookMemo;
        }

        private void Member_SaveButton_Click(object sender, RoutedEventArgs e)
        {
            moneyBookMemo = this.MemoContents.Text;
            DialogResult = true;
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
