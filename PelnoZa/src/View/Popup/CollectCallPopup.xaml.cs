/*
 * Lets the user pick a customer, either passed in or found by keyword search, and register a
 * collect request for them with a date and memo. The search handler validates the keyword and
 * fills MemberList, or offers the member-registration dialog, whose confirmed member becomes the
 * only entry. On OK, the selected MemberVO is copied into a CollectCallVO and submitted. A zero
 * point record is inserted first when UserManager reports none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PelnoZa.Management;
using PelnoZa.VO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelnoZa.Util;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// CollectCallPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CollectCallPopup : Window
    {
        public CollectCallPopup(): this(null)
        {
        }

        /// <summary>
        /// When a member is given, it becomes the only list entry and is preselected, so OK works
        /// without a search; the parameterless constructor passes null and leaves the list unbound.
        /// </summary>
        public CollectCallPopup(MemberVO member)
        {
            InitializeComponent();
            if (member != null)
            {
                List<MemberVO> list = new List<MemberVO>();
                list.Add(member);
                MemberList.ItemsSource = list;
                MemberList.SelectedItem = member;
            }
            
            CollectDate.SelectedDate = DateTime.Now;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Without a selection nothing is saved and the dialog stays open.
            if (MemberList.SelectedItem == null)
            {
                MessageBox.Show("선택 된 고객이 없습니다.");
                return;
            }
            CollectCallVO collectCallVO = new CollectCallVO();
            collectCallVO.agencyId = UserManager.Instance.MemberInfo.agencyId;
            
            var member = MemberList.SelectedItem as MemberVO;

            collectCallVO.userId = member.userId;
            collectCallVO.userNm = member.userNm;
            collectCallVO.moblphonNo = member.moblphonNo;
            collectCallVO.collectDate = CollectDate.SelectedDate;
            collectCallVO.comment = MemoText.Text;

            // The detail is appended after a space only when present, e.g. adres "A" and detail
            // "B" give "A B", while an empty detail gives "A".
            collectCallVO.adres = member.adres + (!string.IsNullOrEmpty(member.adresDetail) ? " " + member.adresDetail : string.Empty);

            // When SelectPointInfo returns false for this agency and user, a point record with
            // zero amount, zero prepaid and habitue flag "N" is inserted before the request is
            // added.
            if (!UserManager.Instance.SelectPointInfo(UserManager.Instance.MemberInfo.agencyId, (MemberList.SelectedItem as MemberVO).userId))
            {
                PointVO inPoint = new PointVO();
                inPoint.agencyId = UserManager.Instance.MemberInfo.agencyId;
                inPoint.userId = (MemberList.SelectedItem as MemberVO).userId;
                inPoint.amount = 0;
                inPoint.habitueYn = "N";
                inPoint.prePaid = 0;
                UserManager.Instance.insertPoint(inPoint);
            }

            if (UserManager.Instance.AddCollectCall(collectCallVO))
            {
                MessageBox.Show("수거요청이 등록 되었습니다.");
            }
            else
            {
                MessageBox.Show("오늘 등록된 수거요청이 있는 고객입니다.");
            }
            // DialogResult is set to true whether AddCollectCall succeeded or not, so the dialog
            // closes in both cases.
            this.DialogResult = true;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void SearchOrderButton_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                // Clearing first means a rejected keyword leaves the list empty.
                this.MemberList.ItemsSource = null;

                var noEnglish = @"^\d{4,11}$|^[a-zA-Z]\w{1,100}$|^[가-힣]\w{1,100}$";

                // The check runs on the keyword trimmed and stripped of hyphens and spaces, e.g.
                // "010-1234" becomes "0101234", seven digits, and passes; the search itself gets
                // the unaltered text.
                if (string.IsNullOrWhiteSpace(this.searchKeyword.Text) || !(System.Text.RegularExpressions.Regex.IsMatch(this.searchKeyword.Text.Trim().Replace("-", "").Replace(" ", ""), noEnglish)))
                {
                    MessageBox.Show("전화번호 4자리 이상 혹은 2자 이상의 이름으로만 검색이 가능합니다.");
                    return;
                }

                List<MemberVO> members = UserManager.Instance.GetAllMembersAtAll(this.searchKeyword.Text);

                if (members == null || members.Count == 0)
                {
                    if (MessageBoxResult.Yes == MessageBox.Show("검색된 결과가 없습니다. 고객을 새로 등록 하시겠습니까?", "확인", MessageBoxButton.YesNo))
                    {
                        this.ShowAddMemberPopup(this.searchKeyword.Text);
                        return;                      
                    }
                }
                // If the user declines registration, the null or empty result is bound.
                this.MemberList.ItemsSource = members;
                return;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);
        }

        private void ShowAddMemberPopup(string text)
        {
            MemberVO member = new MemberVO();
            long phoneValid; 
            // Text of at least eight characters that parses as a long prefills the phone number,
            // e.g. "01012345678"; anything else, such as "1234", prefills the name.
            if (text.Length >= 8 && long.TryParse(text, out phoneValid))
            {
                member.moblphonNo = text;
            }
            else
            {
                member.userNm = text;
            }
            SetMemberInfoPopup_new setMemberInfoPopup = new SetMemberInfoPopup_new(SetMemberInfoPopup_new.SetType.INSERT, member);
            setMemberInfoPopup.Owner = (Window)Window.GetWindow((DependencyObject)this);
            // An unconfirmed dialog leaves the list as it is, which after a failed search is
            // empty.
            if (setMemberInfoPopup.ShowDialog() != true)
            {
                return;
            }
            List<MemberVO> list = new List<MemberVO>();
            // The list is replaced with the member the dialog holds once it was confirmed.
            list.Add(setMemberInfoPopup.member);
            this.MemberList.ItemsSource = (IEnumerable)list;
        }
    }
}
