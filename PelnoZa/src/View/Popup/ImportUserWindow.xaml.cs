/*
 * Turns the rows of a DataTable supplied by the caller into import candidates, lets the user sort
 * out candidates with several phone numbers or with a shared phone number, then registers each
 * remaining candidate as a member. Window_Loaded shows the loading panel and starts LoadData,
 * which parses rows on a worker thread and posts back to bind the multi-phone list and run the
 * duplicate check; when both lists are empty, import starts at once. Otherwise
 * NextConfirmButton_Click moves from the multi-phone view (step 0) to the duplicate view (step 1)
 * and, once no shared number remains, calls StartImport. InsertUsers adds members on a worker
 * thread, reports progress and failures through the captured context, and closes the dialog with a
 * true result.
 */
using Excel;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using PelnoZa.Management;
using PelnoZa.Util;
using PelnoZa.ViewModel;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// ImportUserWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ImportUserWindow : System.Windows.Window
    {
        /// <summary>
        /// Captured in the constructor so worker code can post control updates back to the thread
        /// that created the window.
        /// </summary>
        SynchronizationContext synchronizationContext = null;
        /// <summary>
        /// Candidates that InsertUsers registers; a row enters only with a primary number and a
        /// name-plus-number pair not already present.
        /// </summary>
        private List<ImportUserViewModel> users = new List<ImportUserViewModel>();
        /// <summary>
        /// Rows that yielded more than one phone number, bound to UserList; filled before the
        /// name-plus-number filter, so an entry here may be absent from users.
        /// </summary>
        private ObservableCollection<ImportUserViewModel> multiMobileUsers = new ObservableCollection<ImportUserViewModel>();
        /// <summary>
        /// Candidates whose MobilePhoneNo is held by another candidate in users; grown by
        /// DuplicatePhoneNoCheck, shrunk by DeleteUser, bound to DupUserList.
        /// </summary>
        private ObservableCollection<ImportUserViewModel> dupUsers = new ObservableCollection<ImportUserViewModel>();

        DataTable dt;

        /// <summary>
        /// 0 while the multi-phone list is shown; 1 after the first button click switches to the
        /// duplicate list.
        /// </summary>
        int step = 0;

        public ImportUserWindow(DataTable dt)
        {
            this.InitializeComponent();
            this.synchronizationContext = SynchronizationContext.Current;
            this.dt = dt;
        }

        /// <summary>
        /// Row parsing runs on a thread-pool thread; binding and the duplicate check are posted to
        /// the window's thread because they touch controls.
        /// </summary>
        private async void LoadData()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // Replaced so each load starts empty; multiMobileUsers is not reset here.
                users = new List<ImportUserViewModel>();

                foreach (DataRow dr in dt.Rows)
                {
                    ImportUserViewModel user = new ImportUserViewModel();

                    //** CSV
                    var firstName = dr[0] == null ? null : dr[0].ToString();
                    var lastName = dr[1] == null ? null : dr[1].ToString();
                    // Parts are joined with no separator, e.g. "Gil" and "Dong" give "GilDong",
                    // which is also the name used for duplicate matching below.
                    user.Name = firstName + lastName;
                    user.MobilePhoneNoList = new List<string>();
                    // Phone cells are read in column order 6, 9–10, 13–15, 36–44, 51–53; a cell
                    // whose formatted value is null or empty is skipped, so the first usable
                    // column supplies the primary number.
                    if (!string.IsNullOrEmpty(ExcelUtil.FormatPhoneNo(dr[6])))
                        user.MobilePhoneNoList.Add(ExcelUtil.FormatPhoneNo(dr[6]));

                    // data 삽입 시작 인덱스 9
                    for (int j = 9; j <= 10; j++)
                    {
                        if (!string.IsNullOrEmpty(ExcelUtil.FormatPhoneNo(dr[j])))
                            user.MobilePhoneNoList.Add(ExcelUtil.FormatPhoneNo(dr[j]));
                    }
                    for (int j = 13; j <= 15; j++)
                    {
                        if (!string.IsNullOrEmpty(ExcelUtil.FormatPhoneNo(dr[j])))
                            user.MobilePhoneNoList.Add(ExcelUtil.FormatPhoneNo(dr[j]));
                    }
                    for (int j = 36; j <= 44; j++)
                    {
                        if (!string.IsNullOrEmpty(ExcelUtil.FormatPhoneNo(dr[j])))
                            user.MobilePhoneNoList.Add(ExcelUtil.FormatPhoneNo(dr[j]));
                    }
                    for (int j = 51; j <= 53; j++)
                    {
                        if (!string.IsNullOrEmpty(ExcelUtil.FormatPhoneNo(dr[j])))
                            user.MobilePhoneNoList.Add(ExcelUtil.FormatPhoneNo(dr[j]));
                    }

                    // A row with no usable number leaves MobilePhoneNo unset and is dropped by the
                    // filter further down.
                    if (user.MobilePhoneNoList.Count > 0)
                        user.MobilePhoneNo = user.MobilePhoneNoList[0];
                    user.AddressList = new List<string>();
                    // `as string` gives null for any non-string cell value, so only non-empty text
                    // cells from columns 24, 26 and 28–31 become addresses; the first one is the
                    // default Address.
                    if (!string.IsNullOrEmpty(dr[24] as string)) user.AddressList.Add(dr[24] as string);
                    if (!string.IsNullOrEmpty(dr[26] as string)) user.AddressList.Add(dr[26] as string);
                    for (int j = 28; j <= 31; j++)
                    {
                        if (!string.IsNullOrEmpty(dr[j] as string)) user.AddressList.Add(dr[j] as string);
                    }
                    if (user.AddressList.Count > 0)
                        user.Address = user.AddressList[0];


                    // Any property change on a candidate reruns duplicate detection, and a
                    // candidate's delete request removes it through DeleteUser.
                    user.PropertyChanged += User_PropertyChanged;
                    user.DeleteUserAction += DeleteUser;
                    if (user.MobilePhoneNoList.Count > 1)
                        multiMobileUsers.Add(user);
                    // Keeps the first of several rows with the same name and primary number, e.g.
                    // two "GilDong" rows with number A keep one, while "GilDong" with number B is
                    // kept as well.
                    if (!string.IsNullOrEmpty(user.MobilePhoneNo) && users.Find(o => o.Name == user.Name && o.MobilePhoneNo == user.MobilePhoneNo) == null)
                    {
                        users.Add(user);
                    }
                }

                synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    UserList.ItemsSource = multiMobileUsers;
                    var isExistDupUser = DuplicatePhoneNoCheck();
                    LoadingPanel.Visibility = Visibility.Hidden;
                    // Import starts without further input only when no row has several numbers and
                    // no number is shared; otherwise the user proceeds through NextConfirmButton.
                    if (multiMobileUsers.Count == 0 && !isExistDupUser)
                    {
                        StartImport();
                    }
                }), multiMobileUsers);

            });
        }

        /// <summary>
        /// After removal, if exactly one candidate still holds the same number it is no longer a
        /// duplicate and leaves dupUsers; e.g. with three sharing a number, deleting one keeps two
        /// listed, deleting a second clears the last.
        /// </summary>
        private void DeleteUser(ImportUserViewModel user)
        {
            dupUsers.Remove(user);
            users.Remove(user);

            if (users.Count(o => o.MobilePhoneNo == user.MobilePhoneNo) == 1)
            {
                var duser1 = users.Find(o => o.MobilePhoneNo == user.MobilePhoneNo);
                dupUsers.Remove(duser1);
            }
        }

        /// <summary>
        /// Only adds to dupUsers; a candidate leaves it only through DeleteUser. Candidates already
        /// in dupUsers are skipped as starting points, so the result reports shared numbers found
        /// from candidates not yet listed.
        /// </summary>
        public bool DuplicatePhoneNoCheck()
        {
            var result = false;
            //전화번호 중복 체크
            foreach (ImportUserViewModel user in users)
            {
                if (dupUsers.Contains(user)) continue;
                var list = users.FindAll(o => o.MobilePhoneNo == user.MobilePhoneNo && o != user);
                if (list != null && list.Count > 0)
                {
                    if (!result) result = true;
                    if (!dupUsers.Contains(user))
                        dupUsers.Add(user);
                    foreach (ImportUserViewModel u in list) {
                        if (!dupUsers.Contains(u))
                            dupUsers.Add(u);
                    }
                }
            }

            DupUserList.ItemsSource = dupUsers;
            // The button caption follows the result: the next-step caption when a shared number
            // was found, the finishing caption otherwise.
            if (result) this.synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                this.NextConfirmButton.Content = "다음 >>";
            }), null);
            else this.synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                this.NextConfirmButton.Content = "완료";
            }), null);

            return result;
        }

        /// <summary>
        /// Edits to a candidate, such as picking another number, can create or resolve shared
        /// numbers, so detection reruns.
        /// </summary>
        private void User_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DuplicatePhoneNoCheck();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadingPanel.Visibility = Visibility.Visible;
            LoadData();
        }

        /// <summary>
        /// Reads users directly and ignores dupUsers, returning true as soon as any two candidates
        /// share MobilePhoneNo; this gates the final import.
        /// </summary>
        private bool HasDuplicationUser()
        {
            foreach (ImportUserViewModel user in users)
            {
                var list = users.Find(o => o.MobilePhoneNo == user.MobilePhoneNo && o != user);
                if (list != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Each candidate becomes a member whose userId is the primary number with dashes removed,
        /// e.g. "12-34" gives "1234".
        /// </summary>
        private async void InsertUsers()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                int i = 1;
                List<ImportUserViewModel> failUsers = new List<ImportUserViewModel>();
                foreach (ImportUserViewModel v in users)
                {
                    MemberVO member = new MemberVO();
                    member.userId = v.MobilePhoneNo.Replace("-", "");
                    member.userNm = v.Name;
                    // Imported customers are not app members: as for a non-app customer in the
                    // register window, the password only needs to be unguessable, so it is random
                    // and not the phone number.
                    byte[] secret = new byte[16];
                    using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                    {
                        rng.GetBytes(secret);
                    }
                    member.password = Convert.ToBase64String(secret);
                    member.pushYn = "Y";
                    member.smsYn = "Y";
                    member.moblphonNo = v.MobilePhoneNo;
                    member.adres = v.Address;
                    member.userType = "9";
                    member.sexDstnCode = "M";
                    member.lastUpdusrId = UserManager.Instance.MemberInfo.userId;

                    // Progress is posted per candidate; the counter is captured by every callback
                    // and advanced when each callback runs on the window's thread.
                    this.synchronizationContext.Post(new SendOrPostCallback(o =>
                    {
                        ProgressMsg.Text = $"사용자 등록 중... {i++}/{users.Count}";

                    }), null);
                    // A false return records the candidate for the failure CSV and the loop
                    // continues with the next one.
                    if (!UserManager.Instance.AddMember(member, UserManager.Instance.MemberInfo.agencyId))
                    {
                        failUsers.Add(v);
                    }
                }

                // Runs after every AddMember call has returned, so the lists are cleared and the
                // failure list is complete.
                this.synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    users.Clear();
                    multiMobileUsers.Clear();
                    dupUsers.Clear();

                    if (failUsers.Count == 0)
                    {
                        MessageBox.Show("사용자 등록 성공");
                    }
                    else
                    {
                        if (MessageBox.Show("사용자 등록 성공했지만, 일부 실패한 사용자가 있습니다.\n등록에 실패한 사용자 목록을 저장하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            var dialog = new SaveFileDialog();
                            dialog.Filter = "CSV Files(*.csv)|*.csv";
                            
                            if(dialog.ShowDialog() == true)
                            {
                                using (var wr = new StreamWriter(dialog.FileName))
                                {
                                    // Fields are separated by a comma and a space; the first
                                    // column repeats the userId form of the number and the last is
                                    // the fixed type code used for member.userType.
                                    wr.WriteLine(String.Format("{0}, {1}, {2}, {3}", "아이디", "전화번호", "주소", "사용자구분코드"));

                                    foreach (ImportUserViewModel u in failUsers)
                                    {
                                        wr.WriteLine(String.Format("{0}, {1}, {2}, {3}", u.MobilePhoneNo.Replace("-", ""), u.MobilePhoneNo, u.Address, '9'));
                                    }
                                }
                            }
                        }
                    }

                    this.LoadingPanel.Visibility = Visibility.Hidden;
                    this.CloseButton.IsEnabled = true;
                    // Setting DialogResult closes the modal window with a true result once the
                    // import finishes.
                    this.DialogResult = true;
                }), null);
            });
        }

        /// <summary>
        /// On No nothing changes and the current step stays shown; on Yes both buttons are disabled
        /// until InsertUsers re-enables CloseButton.
        /// </summary>
        private void StartImport()
        {
            if (MessageBox.Show("가져오기를 시작하시겠습니까? 데이터에 따라 시간이 다소 소요될 수 있습니다.", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                LoadingPanel.Visibility = Visibility.Visible;
                NextConfirmButton.IsEnabled = false;
                CloseButton.IsEnabled = false;
                ProgressMsg.Text = $"사용자 등록 중... {0}/{users.Count}";
                InsertUsers();
            }
        }

        private void NextConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // The first click only switches to the duplicate view; step becomes 1 when the posted
            // callback runs.
            if (step == 0)
            {
                this.synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    Desc1.Visibility = Visibility.Hidden;
                    Desc2.Visibility = Visibility.Visible;
                    UserList.Visibility = Visibility.Hidden;
                    DupUserList.Visibility = Visibility.Visible;
                    NextConfirmButton.Content = "완료";
                    step = 1;

                }), null);
            }
            else
            {
                // The final click is refused while any two candidates still share a number.
                if (HasDuplicationUser())
                {
                    MessageBox.Show("중복 사용자가 남아있습니다.");
                    return;
                }

                StartImport();
            }
        }
    }
}
