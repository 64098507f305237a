/*
 * Runs a modal member search and reports the caller's choice through public fields and
 * DialogResult. OK stores the selected row in SelectedMember, Add sets AddNewMember, and both
 * close the dialog with true, while Cancel closes it with false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelnoZa.VO;
using System.Windows.Threading;
using PelnoZa.Management;
using System.Text.RegularExpressions;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// SearchMemberPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SearchMemberPopup : Window
    {
        /// <summary>
        /// Stays null unless OK found a selected row.
        /// </summary>
        public MemberVO SelectedMember;
        public bool AddNewMember;

        public SearchMemberPopup()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedMember = MemberList.SelectedItem as MemberVO;

            if (SelectedMember == null)
            {
                MessageBox.Show("회원을 선택해주세요.");
                return;
            }

            // Skipped when nothing is selected, so the dialog stays open.
            DialogResult = true;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)

        {
            AddNewMember = true;
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void SearchOrderButton_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Cleared first, so a rejected keyword leaves the list empty instead of showing
                // earlier results.
                MemberList.ItemsSource = null;

                // For example, "010-1234" loses its hyphen to become the seven digits "0101234",
                // which matches; a lone "a" fails because at least one more word character must
                // follow.
                string regex = @"^\d{4,11}$|^[a-zA-Z]\w{1,100}$|^[가-힣]\w{1,100}$";

                if (string.IsNullOrWhiteSpace(searchKeyword.Text) || !Regex.IsMatch(searchKeyword.Text.Trim().Replace("-","").Replace(" ",""), regex))
                {
                    MessageBox.Show("전화번호 4자리 이상 혹은 2자 이상의 이름으로만 검색이 가능합니다.");
                    return;
                }

                // Only validation uses the trimmed and stripped text; the search receives the text
                // as typed.
                List<MemberVO> list = UserManager.Instance.GetAllMembersAtAll(searchKeyword.Text);
                MemberList.ItemsSource = list;
            }), DispatcherPriority.Normal, null);
        }
    }
}
