/*
 * Edits a memo either for a member, saved through UserManager, or for an order detail, written
 * only to its view model. Stored memo texts from MemoManager are listed so that selecting one
 * appends it. Each constructor fills the text, applies read-only mode and loads the list.
 */
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using PelnoZa.VO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// SetMemberMemoPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetMemberMemoPopup : Window
    {
        ObservableCollection<MemoViewModel> memoList = new ObservableCollection<MemoViewModel>();
        MemberViewModel member;
        /// <summary>
        /// Only one of member and order is set, depending on the constructor;
        /// Member_SaveButton_Click uses whichever is non-null, checking order first.
        /// </summary>
        OrderDetailViewModel order;
        //일반수신자용 메모
        public SetMemberMemoPopup(MemberViewModel member, bool isReadOnly)
        {
            InitializeComponent();

            MemoContents.Text = member.Member.agencyUserMemo;
            MemoContents.IsReadOnly = isReadOnly;
            this.member = member;

            if (isReadOnly)
            {
                SaveButton.Visibility = Visibility.Hidden;
            }

            InitMemoTab();
        }

        public SetMemberMemoPopup(OrderDetailViewModel order, bool isReadOnly)
        {
            InitializeComponent();
            this.order = order;
            MemoContents.Text = order.OrderDetail.userMemo;
            MemoContents.IsReadOnly = isReadOnly;
            // Read-only mode hides Save, so the dialog can only be closed without changes.
            if (isReadOnly)
            {
                SaveButton.Visibility = Visibility.Hidden;
            }

            InitMemoTab();
        }
        /// <summary>
        /// Wraps each memo from MemoManager in a view model; the constructors call it once per
        /// window.
        /// </summary>
        private void InitMemoTab()
        {
            MemoList.ItemsSource = null;

            foreach (var memoVO in MemoManager.Instance.GetMemoInfos())
            {
                MemoViewModel memoViewModel = new MemoViewModel();
                memoViewModel.Memo = memoVO;
                memoList.Add(memoViewModel);
            }
            MemoList.ItemsSource = memoList;
        }

        private void Member_SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if(this.order != null)
            {
                // An order memo is written only to the order view model, with no save call here.
                order.OrderDetail.userMemo = MemoContents.Text;
                DialogResult = true;
            }
            else if(this.member != null)
            {
                member.Member.agencyUserMemo = MemoContents.Text;

                UserManager.Instance.SaveMemberMemo(UserManager.Instance.MemberInfo.agencyId, member);

                DialogResult = true;
            }
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The chosen memo text is appended at the end, not at the caret; choosing the same item
        /// again raises no SelectionChanged.
        /// </summary>
        private void MemoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.MemoList.SelectedItem != null)
            {
                MemoViewModel memoViewModel = this.MemoList.SelectedItem as MemoViewModel;
                this.MemoContents.AppendText(memoViewModel.Memo.Memo);
            }
        }
    }
}
