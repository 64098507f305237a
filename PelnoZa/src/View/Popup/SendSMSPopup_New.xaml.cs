/*
 * A WPF dialog sends one text message to a deduplicated list of members. InitSMSTab loads the
 * stored templates from SmsManager and builds sendmembers from the given members, keeping one
 * entry per userId. The user can remove checked members or pick a template, which fills
 * SMSContents. Sending passes the store owner's mobile number and a comma-joined list of opted-in
 * userIds to SmsManager.Instance.SendSMS.
 */
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using PelnoZa.VO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// 문자발송팝업
    /// </summary>
    public partial class SendSMSPopup_New : Window
    {
        private List<MemberViewModel> members;
        /// <summary>
        /// Holds the recipients actually shown and sent to, unique by userId. It is a plain List,
        /// so the list view is refreshed by resetting ItemsSource.
        /// </summary>
        private List<MemberViewModel> sendmembers = new List<MemberViewModel>();
        private ObservableCollection<SMSViewModel> smsList = new ObservableCollection<SMSViewModel>();

        public SendSMSPopup_New(List<MemberViewModel> members)
        {
            InitializeComponent();

            this.members = members;

            InitSMSTab();
        }

        /// <summary>
        /// 발송 대상 초기화
        /// </summary>
        private void InitSMSTab()
        {
            SMSList.ItemsSource = null;

            bool isSame = false;

            foreach (SMSVO vo in SmsManager.Instance.GetSMSInfos())
            {
                SMSViewModel model = new SMSViewModel();
                model.SMS = vo;
                smsList.Add(model);
            }

            SMSList.ItemsSource = smsList;

            MemberList.ItemsSource = null;

            // The first occurrence of each userId is kept and unchecked, and later duplicates are
            // skipped.
            foreach (MemberViewModel member in members)
            {
                isSame = false;

                foreach (MemberViewModel m in sendmembers)
                {
                    if (member.Member.userId.Equals(m.Member.userId))
                    {
                        isSame = true;
                        break;
                    }
                }

                if (isSame == false)
                {
                    member.IsChecked = false;

                    sendmembers.Add(member);
                }
            }

            MemberList.ItemsSource = sendmembers;
            Count.Text = sendmembers.Count.ToString();
        }

        /// <summary>
        /// 팝업창을 닫습니다.
        /// </summary>
        /// <param name="sender">팝업 닫기 버튼</param>
        /// <param name="e">마우스 이벤트</param>
        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 체크된 대상자 삭제
        /// </summary>
        /// <param name="sender">대상자 정보 - 선택 삭제</param>
        /// <param name="e">마우스 이벤트</param>
        private void DelCheckMember(object sender, RoutedEventArgs e)
        {
            // Checked members are collected first, because removing from sendmembers while
            // enumerating it would throw.
            List<MemberViewModel> deleteList = new List<MemberViewModel>();

            foreach (MemberViewModel member in sendmembers)
            {
                // IsChecked is a nullable bool read with .Value, and InitSMSTab gives each kept
                // member false.
                if (member.IsChecked.Value)
                    deleteList.Add(member);
            }

            DelMember(deleteList);
        }

        /// <summary>
        /// 대상자 삭제
        /// </summary>
        /// <param name="delMembers">삭제할 대상자 목록</param>
        private void DelMember(List<MemberViewModel> delMembers)
        {
            // The view is detached and reattached around the removals, because a plain List raises
            // no change notifications.
            MemberList.ItemsSource = null;

            foreach (MemberViewModel member in delMembers)
            {
                sendmembers.Remove(member);
                Count.Text = sendmembers.Count.ToString();
            }

            MemberList.ItemsSource = sendmembers;
        }

        /// <summary>
        /// 대상자에게 문자를 발송합니다
        /// </summary>
        /// <param name="sender">문자발송 버튼</param>
        /// <param name="e">마우스 이벤트</param>
        private void SendSMSButton_Click(object sender, RoutedEventArgs e)
        {
            if (sendmembers.Count == 0)
            {
                MessageBox.Show("문자 수신 대상이 없으므로 문자를 보낼 수 없습니다.");
                return;
            }

            // This notice appears before the content checks, so it shows even when sending then
            // stops.
            MessageBox.Show("문자 수신 거부 고객님들을 제외하고 문자 전송이 됩니다.");

            if (string.IsNullOrWhiteSpace(SMSContents.Text))
            {
                MessageBox.Show("전송할 문자가 없습니다.");
                return;
            }

            bool isSMS = true;

            // The limit counts encoded bytes, not characters.
            if (Encoding.GetEncoding(949).GetBytes(SMSContents.Text).Length > 140)
            {
                isSMS = false;
                // Answering Yes keeps isSMS true, and No returns. After this block isSMS is
                // therefore always true, so the else below is reached only when the owner's phone
                // number is missing.
                if (MessageBox.Show("140byte가 초과하여 MMS로 전송됩니다. 그래도 전송 하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    isSMS = true;
                }

                if (!isSMS)
                    return;
            }

            if (isSMS && !string.IsNullOrWhiteSpace(UserManager.Instance.MemberInfo.member.moblphonNo))
            {
                // Each opted-in userId is followed by a comma, for example "a,b,". If no one has
                // smsYn "Y", null is passed.
                string smsnos = null;

                foreach (MemberViewModel vm in sendmembers)
                {
                    if (vm.Member.smsYn.Equals("Y"))
                        smsnos += vm.Member.userId + ",";
                }

                //문자 발송 전송
                SmsManager.Instance.SendSMS(UserManager.Instance.MemberInfo.member.moblphonNo, smsnos, SMSContents.Text);

                MessageBox.Show("문자 전송 요청 성공.");

                // The dialog closes as successful once the request has been handed to SmsManager.
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("점주의 휴대폰 번호가 등록 되지 않았습니다.");
            }
        }

        /// <summary>
        /// 문자 발송 창을 종료합니다.
        /// </summary>
        /// <param name="sender">창 닫기 버튼</param>
        /// <param name="e">마우스 이벤트</param>
        private void SendSMSCancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void SMSList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection leaves the typed text as it is.
            if (SMSList.SelectedItem != null)
            {
                SMSViewModel vm = SMSList.SelectedItem as SMSViewModel;
                SMSContents.Text = vm.SMS.SMS;
            }
        }
    }
}
