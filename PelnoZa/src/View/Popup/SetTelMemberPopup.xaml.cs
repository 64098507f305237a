/*
 * Dialog for editing a member's landline and mobile numbers, bound to the member view model. Each
 * number has an add button that reveals its input box and a remove button that clears it. The grid
 * of a missing number is moved to row 3 so that the present one sits in row 2. Save sends the
 * bound member to the update call and closes with a true result only when the update succeeds.
 */
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using System.Windows.Threading;

namespace PelnoZa.View.Popup
{
    public partial class SetTelMemberPopup : Window
    {
        private MemberViewModel model = new MemberViewModel();

        public SetTelMemberPopup(MemberViewModel model)
        {
            InitializeComponent();
            this.model = model;
            MemberGrid.DataContext = this.model;

            // When both numbers are empty, the second block runs last, leaving the landline in row
            // 2 and the mobile in row 3, with both add buttons shown.
            if (string.IsNullOrWhiteSpace(this.model.Member.tlphonNo))
            {
                this.TelGrid.SetValue(Grid.RowProperty, 3);
                this.MobGrid.SetValue(Grid.RowProperty, 2);
                this.TelAddButton.Visibility = Visibility.Visible;
                this.TelRemove.Visibility = Visibility.Hidden;
            }

            if (string.IsNullOrWhiteSpace(this.model.Member.moblphonNo))
            {
                this.TelGrid.SetValue(Grid.RowProperty, 2);
                this.MobGrid.SetValue(Grid.RowProperty, 3);
                this.MobAddButton.Visibility = Visibility.Visible;
                this.MobRemove.Visibility = Visibility.Hidden;
            }
        }

        private void MobAdd(object sender, RoutedEventArgs e)
        {
            this.MobAddButton.Visibility = Visibility.Hidden;
            this.UserMobTextBox.Visibility = Visibility.Visible;
        }

        private void TelAdd(object sender, RoutedEventArgs e)
        {
            this.TelAddButton.Visibility = Visibility.Hidden;
            this.UserTelTextBox.Visibility = Visibility.Visible;
        }

        private void MobRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // The removed mobile slot drops to row 3 and the landline moves up to row 2.
            this.TelGrid.SetValue(Grid.RowProperty, 2);
            this.MobGrid.SetValue(Grid.RowProperty, 3);

            this.MobAddButton.Visibility = Visibility.Visible;
            this.MobRemove.Visibility = Visibility.Hidden;
            this.UserMobText.Visibility = Visibility.Hidden;
            this.UserMobText.Text = "";
            this.UserMobTextBox.Text = "";
        }

        private void TelRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of the mobile removal: the landline slot drops to row 3.
            this.TelGrid.SetValue(Grid.RowProperty, 3);
            this.MobGrid.SetValue(Grid.RowProperty, 2);

            this.TelAddButton.Visibility = Visibility.Visible;
            this.TelRemove.Visibility = Visibility.Hidden;
            this.UserTelText.Visibility = Visibility.Hidden;
            this.UserTelText.Text = "";
            this.UserTelTextBox.Text = "";
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // Invoked from the UI-thread click handler, so the action runs synchronously before
            // SaveClick returns.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                if (UserManager.Instance.UpdateMember(this.model.Member))
                {
                    MessageBox.Show("수정 성공");
                    // Setting DialogResult closes the window and makes ShowDialog return true.
                    this.DialogResult = true;
                }
                else
                {
                    MessageBox.Show("수정 실패");
                }
            }), DispatcherPriority.Normal, null);            
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
