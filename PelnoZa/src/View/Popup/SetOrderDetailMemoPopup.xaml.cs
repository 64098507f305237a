/*
 * Edits one memo, either an order detail's userMemo or a member's agencyUserMemo. The constructor
 * used decides which of the two fields is set, and that choice fixes what Save writes back. The
 * order memo is changed only on the in-memory view model. The member memo is also saved through
 * UserManager before the dialog closes. Read-only mode hides the Save button, so only Cancel can
 * close the dialog with a result.
 */
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Management;
using PelnoZa.View.ViewModel;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// SetOrderDetailMemoPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetOrderDetailMemoPopup : Window
    {
        private OrderDetailViewModel order = null;
        private MemberViewModel member = null;

        /// <summary>
        /// The one-argument form always opens the order memo as editable.
        /// </summary>
        public SetOrderDetailMemoPopup(OrderDetailViewModel order) : this(order, false)
        {
        }

        public SetOrderDetailMemoPopup(MemberViewModel member, bool isReadOnly)
        {
            InitializeComponent();
            this.MemberMemo.Text = member.Member.agencyUserMemo;
            this.MemberMemo.IsReadOnly = isReadOnly;
            this.member = member;
            // Only the member form sets a title here; the order form keeps whatever the XAML
            // declares.
            this.Title = "메모";
            if (isReadOnly)
            {
                this.SaveButton.Visibility = Visibility.Hidden;
            }
        }

        public SetOrderDetailMemoPopup(OrderDetailViewModel order, bool isReadOnly)
        {
            InitializeComponent();
            this.order = order;
            this.MemberMemo.Text = order.OrderDetail.userMemo;
            this.MemberMemo.IsReadOnly = isReadOnly;
            if (isReadOnly)
            {
                this.SaveButton.Visibility = Visibility.Hidden;
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Each constructor sets only one of order and member, so only one branch can run;
            // order is checked first.
            if (order != null)
            {
                order.OrderDetail.userMemo = this.MemberMemo.Text;
                this.DialogResult = true;
            }
            else if (member != null)
            {
                member.Member.agencyUserMemo = this.MemberMemo.Text;
                // The memo is saved under the signed-in user's agencyId, and DialogResult is set
                // only after this call returns.
                UserManager.Instance.SaveMemberMemo(UserManager.Instance.MemberInfo.agencyId, member);
                this.DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


    }
}
