/*
 * Runs the agency settings screen. It binds the logged-in member's record, operating days and
 * product flag, amount settings, apartment and dong lists, repair items, SMS and memo templates,
 * card-reader port and auto-start options to the XAML panels. It also edits the product catalog:
 * ordering, favorites, adding and removing products. MenuJob is the entry point: its first call
 * runs DoInit once (guarded by isInit), and every call reloads repair items and the agency tag.
 * Amount edits go into a separate dummyAgencyInfo copy and reach MemberInfo only when
 * SavePayInfoButton_Click succeeds. Switching tabs reloads the product list or the SMS and memo
 * lists from their managers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using PelnoZa;
using PelnoZa.Log;
using PelnoZa.Management;
using PelnoZa.Properties;
using PelnoZa.RESTful;
using PelnoZa.Util;
using PelnoZa.VO;
using PelnoZa.View.Popup;
using PelnoZa.View.ViewModel;
using GalaSoft.MvvmLight;
using System.Data;
using System.Windows.Resources;
using System.Text;
using System.Windows.Media.TextFormatting;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// settingcontrol.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingControl : UserControl, ICustomUserControl
    {
        private static ILogger logger = new Logger(typeof(SettingControl));

        /// <summary>
        /// Public views of the apartment and dong collections, given to ApartList and DongList as
        /// ItemsSource in DoInit; dongItems is rebuilt whenever the selected apartment changes.
        /// </summary>
        public ObservableCollection<ApartInfoViewModel> ApartItemCollection { get { return apartItems; } }
        public ObservableCollection<DongInfoViewModel> DongItemCollection { get { return dongItems; } }
        private ObservableCollection<ApartInfoViewModel> apartItems = new ObservableCollection<ApartInfoViewModel>();
        private ObservableCollection<DongInfoViewModel> dongItems = new ObservableCollection<DongInfoViewModel>();
        private ObservableCollection<AgencyProductViewModel> prodAllList = new ObservableCollection<AgencyProductViewModel>();
        /// <summary>
        /// Holds "Fav" while the favorites pseudo-category is selected and "No" otherwise;
        /// SelectCategory writes it, and ShowProductList and SetToFavorite read it.
        /// </summary>
        private String seleteFav = "No";

        /// <summary>
        /// Observable weekday flags bound to WorkDayGrid; each setter raises PropertyChanged so the
        /// check boxes follow code changes. makeDayInfo builds it from the stored string and
        /// SaveButton_Click turns it back into one.
        /// </summary>
        public class DayInfo : ObservableObject
        {
            private bool monday;
            public bool Monday { get { return monday; } set { monday = value; RaisePropertyChanged(() => Monday); } }
            private bool tuesday;
            public bool Tuesday { get { return tuesday; } set { tuesday = value; RaisePropertyChanged(() => Tuesday); } }
            private bool wednesday;
            public bool Wednesday { get { return wednesday; } set { wednesday = value; RaisePropertyChanged(() => Wednesday); } }
            private bool thursday;
            public bool Thursday { get { return thursday; } set { thursday = value; RaisePropertyChanged(() => Thursday); } }
            private bool friday;
            public bool Friday { get { return friday; } set { friday = value; RaisePropertyChanged(() => Friday); } }
            private bool saturday;
            public bool Saturday { get { return saturday; } set { saturday = value; RaisePropertyChanged(() => Saturday); } }
            private bool sunday;
            public bool Sunday { get { return sunday; } set { sunday = value; RaisePropertyChanged(() => Sunday); } }
        }

        /// <summary>
        /// Single observable flag bound to OrderPrdGrid, set when the stored operPrd string
        /// contains the token held in the B constant.
        /// </summary>
        public class OrderPrdInfo : ObservableObject
        {
            private bool b;
            public bool B { get { return b; } set { b = value; RaisePropertyChanged(() => B); } }
        }

        /// <summary>
        /// Tokens of the comma-separated operDay string; makeDayInfo matches them
        /// case-insensitively and SaveButton_Click writes the same literals back.
        /// </summary>
        private const string MON = "MON";
        private const string TUE = "TUE";
        private const string WED = "WED";
        private const string THU = "THU";
        private const string FRI = "FRI";
        private const string SAT = "SAT";
        private const string SUN = "SUN";

        /// <summary>
        /// Product tokens for the operPrd string; makeOperPrdInfo compares against B.
        /// </summary>
        private const string A = "A";
        private const string B = "B";
        private const string C = "C";
        private const string D = "D";

        private DayInfo dayInfo;
        private OrderPrdInfo prdInfo;
        /// <summary>
        /// Working copy of the amount fields bound to AmountSettingGrid, so edits do not touch
        /// UserManager's MemberInfo until the server accepts them in SavePayInfoButton_Click.
        /// </summary>
        private AgencyMemberVO dummyAgencyInfo;

        /// <summary>
        /// Files chosen for photo slots 1 to 4 by Button_Click; a null slot is passed as null to
        /// UpdateAgencyMemberPhoto in SaveButton_Click.
        /// </summary>
        private FileInfo pic1 = null, pic2 = null, pic3 = null, pic4 = null;

        /// <summary>
        /// Synthetic favorites category (code "CAT000") built by SetProducts; RemoveMe and
        /// SetToFavorite add and remove products here to keep it in step with the server.
        /// </summary>
        private ProductCategoryAgencyProductsVO favVo;
        /// <summary>
        /// Category whose products are shown; SetProducts resets it to null and AddProduct refuses
        /// to work while it is null or the favorites category.
        /// </summary>
        private ProductCategoryViewModel currentCategory;
        private ObservableCollection<ProductCategoryViewModel> categories;
        private ProductCategoryViewModel categoryFav;
        /// <summary>
        /// Catalog fetched each time the price tab is selected; SavePayInfoButton_Click walks it to
        /// find products edited in the list.
        /// </summary>
        private List<ProductCategoryAgencyProductsVO> products = null;
        private List<AgencyProductVO> favProducts = null;
        /// <summary>
        /// View models of the category on screen, replaced by ShowProductList on every category
        /// change and used as ProductListView.ItemsSource.
        /// </summary>
        private ObservableCollection<AgencyProductViewModel> prodList = new ObservableCollection<AgencyProductViewModel>();
        /// <summary>
        /// Set at the end of DoInit so MenuJob runs the one-time bindings only once.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Tag settings fetched in MenuJob, bound to TagInfoGrid and sent back by
        /// SaveProgramInfoButton_Click.
        /// </summary>
        private AgencyTagVO agencyTagInfo;
        /// <summary>
        /// Working lists for the SMS and memo tabs; saving sends their full contents, so removing
        /// an entry here drops it from the saved set.
        /// </summary>
        private ObservableCollection<SMSViewModel> smsList = new ObservableCollection<SMSViewModel>();
        private ObservableCollection<MemoViewModel> memoList = new ObservableCollection<MemoViewModel>();
        private ObservableCollection<RepairItemViewModel> repairItemCollection = new ObservableCollection<RepairItemViewModel>();

        /// <summary>
        /// Builds the photo tiles; each call appends four more buttons to PictureContainer because
        /// AddImage only adds children.
        /// </summary>
        internal void Init()
        {
            // 선택된 이미지 목록을 그림으로 채움
            InitImages();
        }

        private void InitImages()
        {
            // Slots are added in order 1 to 4, and the number becomes the button Tag that
            // Button_Click uses to choose which pic field to set.
            AddImage(UserManager.Instance.MemberInfo.atchPhoto1, 1);
            AddImage(UserManager.Instance.MemberInfo.atchPhoto2, 2);
            AddImage(UserManager.Instance.MemberInfo.atchPhoto3, 3);
            AddImage(UserManager.Instance.MemberInfo.atchPhoto4, 4);

            // The first photo is also shown in the large ImageView, loaded without a decode width
            // so it keeps its full resolution.
            if (!string.IsNullOrWhiteSpace(UserManager.Instance.MemberInfo.atchPhoto1))
            {
                BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(RESTUrls.AGENCY_IMAGE_URL_BASE + UserManager.Instance.MemberInfo.atchPhoto1); ;
                bitmapImage.EndInit();
                ImageView.Source = bitmapImage;
            }
        }

        public enum PictureType
        {
            ORDER, AGENCY
        }
        // 매장 사진 이미지에 대한 처리
        private void AddImage(string imageUrl, int index)
        {
            // 추가 되는 Control 들을 감싸주는 Container
            Border container = new Border();

            // Each tile is Button > Border > Grid > Image; Button_Click walks this exact nesting
            // to reach the Image, so changing the layout here means changing that cast chain too.
            container.BorderBrush = Brushes.Black;
            container.BorderThickness = new Thickness(1);
          
            Grid grid = new Grid();
            container.Child = grid;

            Image bmImageView = new Image();
            bmImageView.Stretch = System.Windows.Media.Stretch.Uniform;
            grid.Children.Add(bmImageView);

            BitmapImage bitmapImage = null;
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(RESTUrls.AGENCY_IMAGE_URL_BASE + imageUrl);
                // Decodes the remote image at the 150-pixel tile width; WPF scales the height to
                // keep the aspect ratio, so memory use stays small.
                bitmapImage.DecodePixelWidth = 150;
                bitmapImage.EndInit();
            }
            else
            {
                // A blank photo name shows the placeholder bundled as a resource in the
                // application assembly instead of requesting a URL.
                bitmapImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelnoZa;component/images/noimage.png", UriKind.Absolute));
            }

            bmImageView.Source = bitmapImage;

            Button btnImage = new Button();
            btnImage.Background = Brushes.Gray;
            btnImage.Content = container;
            btnImage.Width = 150;
            btnImage.Height = 150;
            btnImage.Click += Button_Click;
            // The slot number 1 to 4 is stored here and read back as an int in Button_Click.
            btnImage.Tag = index;
            btnImage.Margin = new Thickness(10);

         


            // 투명 버튼으로 만들기 위함.
            btnImage.Style = Resources["NoEffectButton"] as System.Windows.Style;

            // UserControl 배치
            PictureContainer.Children.Add(btnImage);
        }

        // 매장 사진 파일 선택
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The Tag is always the int set in AddImage, so the unboxing cast matches.
            int index = (int)(sender as Button).Tag;

            // Declining the prompt leaves the tile and its pic field unchanged.
            if (MessageBox.Show("이미지룰 변경 하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Button btn = sender as Button;

                OpenFileDialog openDlg = new OpenFileDialog();
                bool? dlgResult = openDlg.ShowDialog();

                // A cancelled dialog returns false and nothing changes.
                if (dlgResult.HasValue && dlgResult.Value == true)
                {
                    // Only the chosen file is recorded; nothing is uploaded until SaveButton_Click
                    // sends pic1 to pic4.
                    if (index == 1)
                    {
                        pic1 = new FileInfo(openDlg.FileName);
                    }
                    else if (index == 2)
                    {
                        pic2 = new FileInfo(openDlg.FileName);
                    }
                    else if (index == 3)
                    {
                        pic3 = new FileInfo(openDlg.FileName);
                    }
                    else if (index == 4)
                    {
                        pic4 = new FileInfo(openDlg.FileName);
                    }

                    // The preview is decoded from a stream on the chosen file and swapped into the
                    // tile's Image; the server copy is unchanged at this point.
                    FileStream fileStream = new FileStream(openDlg.FileName, FileMode.Open, FileAccess.Read);
                    BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = fileStream;
                    bitmapImage.EndInit();

                    (((btn.Content as Border).Child as Grid).Children[0] as Image).Source = bitmapImage;
                    return;
                }
            }
        }

        /// <summary>
        /// Only builds the XAML tree; data binding waits for MenuJob and DoInit.
        /// </summary>
        public SettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Parses the stored day string into flags. Example: "mon, Fri," splits into "mon", " Fri"
        /// and "", so Monday and Friday become true. The empty token is skipped, and unrecognised
        /// tokens are ignored.
        /// </summary>
        private DayInfo makeDayInfo(string dayString)
        {
            DayInfo result = new DayInfo();
            result.Monday = false;
            result.Tuesday = false;
            result.Wednesday = false;
            result.Thursday = false;
            result.Friday = false;
            result.Saturday = false;
            result.Sunday = false;

            // Splitting on commas yields an empty last token for strings with a trailing comma,
            // the form SaveButton_Click writes, so that token is skipped by the whitespace check.
            foreach (string day in dayString.Split(new char[] { ',' }))
            {
                if (!string.IsNullOrWhiteSpace(day))
                {
                    if (day.Trim().ToUpper() == MON)
                    {
                        result.Monday = true;
                    }
                    else if (day.Trim().ToUpper() == TUE)
                    {
                        result.Tuesday = true;
                    }
                    else if (day.Trim().ToUpper() == WED)
                    {
                        result.Wednesday = true;
                    }
                    else if (day.Trim().ToUpper() == THU)
                    {
                        result.Thursday = true;
                    }
                    else if (day.Trim().ToUpper() == FRI)
                    {
                        result.Friday = true;
                    }
                    else if (day.Trim().ToUpper() == SAT)
                    {
                        result.Saturday = true;
                    }
                    else if (day.Trim().ToUpper() == SUN)
                    {
                        result.Sunday = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same parsing as makeDayInfo for the product string; for example "A,b" sets the flag
        /// because " b" trims and upper-cases to the B token, and other tokens are ignored.
        /// </summary>
        private OrderPrdInfo makeOperPrdInfo(string operPrdString)
        {
            OrderPrdInfo result = new OrderPrdInfo();
            result.B = false;

            foreach (string day in operPrdString.Split(new char[] { ',' }))
            {
                if (!string.IsNullOrWhiteSpace(day))
                {
                    if (day.Trim().ToUpper() == B)
                    {
                        result.B = true;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Copies the six amount fields from MemberInfo into dummyAgencyInfo. It needs the dummy to
        /// exist, which DoInit provides, and it discards unsaved amount edits, as happens whenever
        /// the price tab is selected.
        /// </summary>
        private void SetDummyAgencyInfo()
        {
            dummyAgencyInfo.agencyId = UserManager.Instance.MemberInfo.agencyId;
            dummyAgencyInfo.minAmt = UserManager.Instance.MemberInfo.minAmt;
            dummyAgencyInfo.deliverAddAmt = UserManager.Instance.MemberInfo.deliverAddAmt;
            dummyAgencyInfo.saveRate = UserManager.Instance.MemberInfo.saveRate;
            dummyAgencyInfo.upDownAmount = UserManager.Instance.MemberInfo.upDownAmount;
            dummyAgencyInfo.quickCleanAmount = UserManager.Instance.MemberInfo.quickCleanAmount;
        }

        /// <summary>
        /// One-time setup run from MenuJob: assigns DataContexts, creates the amount dummy, fills
        /// the apartment list and shows the stored device and option values.
        /// </summary>
        private void DoInit()
        {
            // 운영 요일
            dayInfo = makeDayInfo(UserManager.Instance.MemberInfo.operDay);
            WorkDayGrid.DataContext = dayInfo;

            // 운영상품
            prdInfo = makeOperPrdInfo(UserManager.Instance.MemberInfo.operPrd);
            OrderPrdGrid.DataContext = prdInfo;

            // Bound straight to the live MemberInfo, so edits in this panel change the shared
            // record at once, and SaveButton_Click sends that record to the server.
            BaseInfoPanel.DataContext = UserManager.Instance.MemberInfo;

            // Bindings to Settings.Default change the in-memory settings only; they are written to
            // disk when some handler calls Settings.Default.Save.
            NoticeGrid.DataContext = Settings.Default;

            // Dummy를 만들지 않으면 바로 적용되어버림
            dummyAgencyInfo = new AgencyMemberVO();
            SetDummyAgencyInfo();
            AmountSettingGrid.DataContext = dummyAgencyInfo;

            FolderOptionGrid.DataContext = Settings.Default;



            ApartList.ItemsSource = ApartItemCollection;
            DongList.ItemsSource = DongItemCollection;

            // Each apartment view model gets DelteApartAction as its delete callback so removing
            // one updates ApartInfoManager too.
            foreach (ApartInfoVO apartInfo in ApartInfoManager.apartInfos)
            {
                ApartInfoViewModel model = new ApartInfoViewModel();
                model.ApartInfo = apartInfo;
                model.DeleteApartAction(DelteApartAction);
                apartItems.Add(model);
            }

            // Setting IsChecked to true raises the Checked event, so restoring a saved true value
            // here runs AutoStartCheckBox_Checked or AutoLogin_Checked, which rewrite the registry
            // value and save the settings again.
            AutoStartCheckBox.IsChecked = Settings.Default.IsAutoStart;
            AutoLogin.IsChecked = Settings.Default.IsAutoLogin;

            // A negative port number is the stored "no card reader" state and is shown as the
            // "none" text instead of a number.
            if (Settings.Default.CATCOMPort >= 0)
            {
                CATCOMPort.Text = Settings.Default.CATCOMPort + "";
                ComMaker.Content = Settings.Default.CATMaker + "정보통신";
            }
            else
            {
                CATCOMPort.Text = "없음";
            }

            // The due-date value is shown as plain text; SaveButton_Click parses it back and keeps
            // the old value if the text is not an integer.
            CompleteDueDateText.Text = string.Format("{0}", Settings.Default.CompleteDueDate);



            // 수선항목 초기화
            RepairItemList.ItemsSource = repairItemCollection;

            isInit = true;
        }

        /// <summary>
        /// Asks for confirmation only when the apartment still has dongs. A confirmed or empty
        /// apartment is removed from the manager's list and the view list, then saved at once.
        /// </summary>
        private void DelteApartAction(ApartInfoViewModel model)
        {
            if (model.ApartInfo.dongs.Count == 0 || MessageBoxResult.Yes == MessageBox.Show("등록되어있는 동이 있습니다. 그래도 삭제하시겠습니까?", "확인", MessageBoxButton.YesNo))
            {
                ApartInfoManager.apartInfos.Remove(model.ApartInfo);
                apartItems.Remove(model);
                ApartInfoManager.Save();
            }
        }

        private void DeleteDongAction(ApartInfoViewModel model)
        {

        }

        /// <summary>
        /// Called each time this screen is shown. The first call binds everything through DoInit;
        /// later calls only reload repair items and the tag info before making the control visible.
        /// </summary>
        public void MenuJob()
        {
            if (!isInit)
            {
                DoInit();
            }

            InitRepairItems();


            // Dispatcher.Invoke blocks until the delegate has run on the control's thread, so the
            // tag grid is bound before Visibility is set below.
            this.Dispatcher.Invoke((Action)(() =>
            {
                agencyTagInfo = UserManager.Instance.GetAgencyTag(UserManager.Instance.MemberInfo.agencyId);
                TagInfoGrid.DataContext = agencyTagInfo;
            }), DispatcherPriority.Normal);

            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Reloads the repair item manager's data and hides the control when the screen is left.
        /// </summary>
        public void PrevMenuJob()
        {
            RepairItemInfoManager.Instance.InitRepairItemInfo();
            this.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Saves the setting right after writing the registry value, so the check box and the
        /// stored option stay in step.
        /// </summary>
        private void AutoStartCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The program is registered under the user's own Run key, which needs no administrator
            // rights, with the launcher's path in the folder the program runs from.
            Microsoft.Win32.RegistryKey run = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            run.SetValue("SolsaNor", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolsaNor.exe"));
            run.Close();

            Settings.Default.IsAutoStart = true;
            Settings.Default.Save();
        }

        private void AutoStartCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.RegistryKey run = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            // Removes the same value name that AutoStartCheckBox_Checked writes.
            run.DeleteValue("SolsaNor");
            run.Close();

            Settings.Default.IsAutoStart = false;
            Settings.Default.Save();
        }

        /// <summary>
        /// Auto-login is saved at once rather than waiting for a save button.
        /// </summary>
        private void AutoLogin_Checked(object sender, RoutedEventArgs e)
        {
            Settings.Default.IsAutoLogin = true;
            Settings.Default.Save();
        }


        private void AutoLogin_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings.Default.IsAutoLogin = false;
            Settings.Default.Save();
        }

        #region 아파트/동 관리

        /// <summary>
        /// Rebuilds the dong list from the selected apartment; a null selection, such as after that
        /// apartment is deleted, leaves the list empty.
        /// </summary>
        private void ApartList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dongItems.Clear();

            if (ApartList.SelectedItem == null)
            {
                return;
            }

            // The dong view models wrap the same DongVO objects held in the apartment, so removing
            // through them edits the stored list directly.
            foreach (DongVO dongInfo in (ApartList.SelectedItem as ApartInfoViewModel).ApartInfo.dongs)
            {
                DongInfoViewModel model = new DongInfoViewModel();
                model.Dong = dongInfo;
                model.DeleteDongAction(DeleteDongAction);
                dongItems.Add(model);
            }
        }

        /// <summary>
        /// Removes the dong from whichever apartment is selected now. This works because DongList
        /// only ever shows the selected apartment's dongs. The change is saved at once.
        /// </summary>
        private void DeleteDongAction(DongInfoViewModel dong)
        {
            (ApartList.SelectedItem as ApartInfoViewModel).ApartInfo.dongs.Remove(dong.Dong);
            dongItems.Remove(dong);
            ApartInfoManager.Save();
        }

        /// <summary>
        /// Blank names are ignored; ApartInfoManager.AddApartment creates the record and the
        /// returned object is wrapped for the list.
        /// </summary>
        private void AddApartButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ApartText.Text))
            {
                return;
            }

            ApartInfoVO newApartInfo = ApartInfoManager.AddApartment(ApartText.Text);

            ApartInfoViewModel model = new ApartInfoViewModel();
            model.ApartInfo = newApartInfo;
            model.DeleteApartAction(DelteApartAction);

            apartItems.Add(model);
            ApartText.Text = "";
        }

        /// <summary>
        /// Needs both a name and a selected apartment. The dong is added to the apartment in memory
        /// only; it is written by the next ApartInfoManager.Save call, such as in
        /// SaveProgramInfoButton_Click or a delete.
        /// </summary>
        private void AddDongButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(DongText.Text))
            {
                return;
            }

            if (ApartList.SelectedItem == null)
            {
                MessageBox.Show("아파트를 선택하세요");
                return;
            }

            DongVO newDongInfo = new DongVO();
            newDongInfo.dongName = DongText.Text;

            DongInfoViewModel model = new DongInfoViewModel();
            model.Dong = newDongInfo;
            model.DeleteDongAction(DeleteDongAction);
            dongItems.Add(model);

            (ApartList.SelectedItem as ApartInfoViewModel).ApartInfo.dongs.Add(newDongInfo);

            DongText.Text = "";
        }

        #endregion

        /// <summary>
        /// Saves the output folder, the apartment data and the tag settings. A throwing server call
        /// skips the settings save, so the new folder stays only in memory, and the message shows
        /// UserManager.LastError rather than the exception.
        /// </summary>
        private void SaveProgramInfoButton_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    Settings.Default.SaveFileDirectory = SaveFolder.Text;
                    ApartInfoManager.Save();
                    // The same tag object is sent to both tag update calls, one after the other.
                    UserManager.Instance.UpdateAgencyTag(agencyTagInfo);
                    UserManager.Instance.UpdateAgencyCurrentTag(agencyTagInfo);

                    Settings.Default.Save();
                    MessageBox.Show("저장 성공");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("저장 실패 : " + UserManager.LastError);
                }
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Rebuilds operDay in fixed Monday-to-Sunday order with a trailing comma. For example,
        /// Monday and Friday checked give "MON,FRI,", which makeDayInfo reads back because it skips
        /// the empty final token.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            string operDay = "";

            if (dayInfo.Monday)
            {
                operDay += "MON,";
            }
            if (dayInfo.Tuesday)
            {
                operDay += "TUE,";
            }
            if (dayInfo.Wednesday)
            {
                operDay += "WED,";
            }
            if (dayInfo.Thursday)
            {
                operDay += "THU,";
            }
            if (dayInfo.Friday)
            {
                operDay += "FRI,";
            }
            if (dayInfo.Saturday)
            {
                operDay += "SAT,";
            }
            if (dayInfo.Sunday)
            {
                operDay += "SUN,";
            }

            // The product string is either "B," or empty, depending on the single flag.
            string operPrd = "";
            if (prdInfo.B)
            {
                operPrd += "B,";
            }

            UserManager.Instance.MemberInfo.operDay = operDay;
            UserManager.Instance.MemberInfo.operPrd = operPrd;

            int result;
            // The due date is stored only when the text parses as an int; blank or non-numeric
            // text keeps the previous setting.
            if (!string.IsNullOrWhiteSpace(CompleteDueDateText.Text) && int.TryParse(CompleteDueDateText.Text, out result))
            {
                Settings.Default.CompleteDueDate = result;
            }

            // Records the logged-in user as the last updater on the member record before it is
            // sent.
            UserManager.Instance.MemberInfo.lastUpdusrId = UserManager.Instance.MemberInfo.userId;

            // 비밀번호 변경
            if (!string.IsNullOrWhiteSpace(NewPassword.Password) && NewPassword.Password == NewPasswordConfirm.Password && NewPassword.Password != UserManager.Instance.MemberInfo.member.password)
            {
                UserManager.Instance.MemberInfo.member.password = NewPassword.Password;
            }

            // 이미지 변경
            UserManager.Instance.UpdateAgencyMemberPhoto(UserManager.Instance.MemberInfo.userId, UserManager.Instance.MemberInfo.userId, pic1, pic2, pic3, pic4);

            Settings.Default.Save();
            // The success message depends only on the member update; the photo call's result is
            // not checked here.
            if (UserManager.Instance.UpdateAgencyMember(UserManager.Instance.MemberInfo))
            {
                MessageBox.Show("저장 성공");
            }
            else
            {
                MessageBox.Show("저장 실패 : " + UserManager.LastError);
            }
        }

        /// <summary>
        /// Only fills the folder text; SaveProgramInfoButton_Click copies it into the settings.
        /// </summary>
        private void SearchFolderButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();

            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SaveFolder.Text = folderDlg.SelectedPath;
            }
        }

        /// <summary>
        /// PC와 연결된 카드결제기기가 어떤 기기인지 감지하여 해당 포트 번호를 설정에 저장한다.
        /// </summary>
        private void SearchComPort_Click(object sender, RoutedEventArgs e)
        {
            // Tries the first reader utility's port search, then the second's. The first
            // non-negative port wins and is saved at once with its maker label; if both return
            // negative, only a message is shown.
            int portNum = NICEUtil.SearchCOMPort();
            if (portNum >= 0)
            {
                CATCOMPort.Text = portNum + "";
                Settings.Default.CATCOMPort = portNum;
                Settings.Default.CATMaker = "NICE";
                Settings.Default.Save();
                ComMaker.Content = Settings.Default.CATMaker + "정보통신";
            }
            else
            {
                portNum = KISUtil.SearchCOMPort();
                if (portNum >= 0)
                {
                    CATCOMPort.Text = portNum + "";
                    Settings.Default.CATCOMPort = portNum;
                    Settings.Default.CATMaker = "KIS";
                    Settings.Default.Save();
                    ComMaker.Content = Settings.Default.CATMaker + "정보통신";
                }
                else
                {
                    MessageBox.Show("연결된 카드결제기기를 찾지 못했습니다.");
                }
            }
        }

        /// <summary>
        /// Finds the product with the same category and product code in the cached
        /// ProductManager.Products and compares name, price, favorite flag and both sort sequences.
        /// For example, matching codes with prices 5000 and 6000 give true. A product missing from
        /// the cache counts as unchanged.
        /// </summary>
        private bool IsChanged(AgencyProductVO sourceProduct)
        {
            bool isChanged = false;

            foreach (ProductCategoryAgencyProductsVO category in ProductManager.Products)
            {
                foreach (AgencyProductVO product in category.agencyProducts)
                {
                    if (sourceProduct.ctgryCode == product.ctgryCode && sourceProduct.prdCode == product.prdCode)
                    {
                        if (sourceProduct.prdNm == product.prdNm && sourceProduct.prdPc == product.prdPc && sourceProduct.favorite == product.favorite && sourceProduct.sortSeq == product.sortSeq && sourceProduct.favSortSeq == product.favSortSeq)
                        {
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }
                        // The break leaves only the inner loop; the outer loop goes on through the
                        // remaining categories.
                        break;
                    }
                }
            }
            return isChanged;
        }

       


        /// <summary>
        /// Refreshes the cached favorites from the server; GetProducts does the same for the full
        /// catalog. Callers run them after a server change so the caches match.
        /// </summary>
        private void GetFavorite()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                ProductManager.Favorites = ProductManager.Instance.GetFavorite(UserManager.Instance.MemberInfo.agencyId);
            }), DispatcherPriority.Normal);
        }

        private void GetProducts()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                ProductManager.Products = ProductManager.Instance.GetAll(UserManager.Instance.MemberInfo.agencyId);
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Sends each product that differs from the cached copy. When any product was sent, it
        /// refreshes both caches so later IsChanged calls compare against the server's new values.
        /// Then it saves the amount settings.
        /// </summary>
        private void SavePayInfoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var isChanged = false;
                // products is filled when the price tab is selected, so this loop walks the lists
                // the product grid edited.
                foreach (var category in products)
                {
                    foreach (var product in category.agencyProducts)
                    {
                        if (IsChanged(product))
                        {
                            ProductManager.Instance.UpdateProduct(product);
                            if (!isChanged) isChanged = true;
                        }

                    }
                }
                if (isChanged)
                {
                    GetFavorite();
                    GetProducts();
                }

                // The amounts are copied into MemberInfo only when the server accepts them. On a
                // rejection the dummy keeps its edits, MemberInfo keeps the old values and the
                // failure is shown.
                var amountSaved = UserManager.Instance.UpdateAgencyAmountSetting(dummyAgencyInfo);
                if (amountSaved)
                {
                    UserManager.Instance.MemberInfo.minAmt = dummyAgencyInfo.minAmt;
                    UserManager.Instance.MemberInfo.deliverAddAmt = dummyAgencyInfo.deliverAddAmt;
                    UserManager.Instance.MemberInfo.saveRate = dummyAgencyInfo.saveRate;
                    UserManager.Instance.MemberInfo.upDownAmount = dummyAgencyInfo.upDownAmount;
                    UserManager.Instance.MemberInfo.quickCleanAmount = dummyAgencyInfo.quickCleanAmount;
                }

                Settings.Default.Save();
                MessageBox.Show(amountSaved ? "저장 성공" : "저장 실패 : " + UserManager.LastError);
            }
            catch (Exception ex)
            {
                MessageBox.Show("저장 실패 : " + UserManager.LastError);
            }
        }

        /// <summary>
        /// Rebuilds the category list. The favorites category comes first, then each fetched
        /// category, collecting favorite products along the way, then any known category that has
        /// no products, added with an empty list.
        /// </summary>
        private void SetProducts(List<ProductCategoryAgencyProductsVO> products)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                // Detaching the views and clearing currentCategory first means the next click is
                // not ignored by SelectCategory's same-category check.
                ProductListView.ItemsSource = null;
                CategoryListView.ItemsSource = null;
                currentCategory = null;

                categories = new ObservableCollection<ProductCategoryViewModel>();
                categoryFav = new ProductCategoryViewModel();
                categoryFav.IsFav = true;
                favVo = new ProductCategoryAgencyProductsVO();
                favVo.agencyProducts = new List<AgencyProductVO>();
                favVo.ctgryCode = "CAT000";
                favVo.ctgryNm = "즐겨찾기";
                categoryFav.Category = favVo;

                categoryFav.SetSelectAction(SelectCategory);
                categories.Add(categoryFav);

                foreach (ProductCategoryAgencyProductsVO category in products)
                {
                    ProductCategoryViewModel model = new ProductCategoryViewModel();
                    foreach (var data in category.agencyProducts)
                    {
                        // Favorites hold the same AgencyProductVO objects as their categories, so
                        // an edit made in the favorites view also changes the category's product.
                        if (data.favorite.Equals("Y"))
                        {
                            favVo.agencyProducts.Add(data);
                        }
                    }
                    model.Category = category;
                    model.SetSelectAction(SelectCategory);
                    categories.Add(model);
                }

                // agencyProducts == null인 카테고리가 있으면 추가 해줌
                foreach (ProductCategoryVO category in ProductManager.Categories)
                {
                    // Linear search by category code; a category already present, including the
                    // "CAT000" favorites entry, is not added twice.
                    bool contain = false;
                    foreach (ProductCategoryViewModel model in categories)
                    {
                        if (model.Category.ctgryCode == category.ctgryCode)
                        {
                            contain = true;
                            break;
                        }
                    }

                    if (!contain)
                    {

                        ProductCategoryViewModel model = new ProductCategoryViewModel();
                        model.Category = new ProductCategoryAgencyProductsVO();
                        model.Category.agencyProducts = new List<AgencyProductVO>();
                        model.SetSelectAction(SelectCategory);
                        model.Category.seq = category.seq;
                        model.Category.ctgryCode = category.ctgryCode;
                        model.Category.ctgryNm = category.ctgryNm;

                        categories.Add(model);
                    }
                }
                CategoryListView.ItemsSource = categories;
            }), DispatcherPriority.Normal);
        }
        /// <summary>
        /// Clicking the current category again does nothing. Otherwise it unchecks the previous
        /// category, records whether favorites is shown, and rebuilds the product list.
        /// </summary>
        private void SelectCategory(ProductCategoryViewModel me)
        {
            if (currentCategory == me) return;

            if(me.IsFav)
            {
                seleteFav = "Fav";
            }
            else
            {
                seleteFav = "No";
            }

            if (currentCategory != null)
            {
                currentCategory.IsChecked = false;
            }
            currentCategory = me;

            ShowProductList(me);
        }
        
        /// <summary>
        /// Sorts the category's own list in place by sortSeq, then renumbers the products 0, 1, 2
        /// in that order. For example, sequences 3, 7, 5 become order 3, 5, 7 and are rewritten as
        /// 0, 1, 2.
        /// </summary>
        private void ShowProductList(ProductCategoryViewModel me)
        {
            prodList = new ObservableCollection<AgencyProductViewModel>();

            int i = 0;
            // List.Sort is not stable, so products with equal sortSeq may come out in either order
            // before the renumbering fixes their positions.
            me.Category.agencyProducts.Sort((a, b) =>
            {
                if (a.sortSeq == b.sortSeq)
                {
                    return 0;
                }
                else if (a.sortSeq > b.sortSeq)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            });
            foreach (AgencyProductVO product in me.Category.agencyProducts)
            {
                AgencyProductViewModel product_ = new AgencyProductViewModel();
                product_.Product = product;
                // Renumbering writes to the shared product object, so showing the favorites
                // category also rewrites the sortSeq of those products in their own categories.
                product_.Product.sortSeq = i++;
                product_.SetDownAction(Down);
                product_.SetUpAction(Up);
                product_.SetHabitueAction(SetToFavorite);
                product_.SetRemoveAction(RemoveMe);

                // isVisible is set to 0 for every product in the favorites view and 1 in any other
                // category.
                if (seleteFav.Equals("Fav"))
                {
                    product_.Product.isVisible = 0;
                }
                else
                {
                    product_.Product.isVisible = 1;
                }

                prodList.Add(product_);
            }
            ProductListView.ItemsSource = prodList;
        }

        /// <summary>
        /// Moves the product one place down unless it is already last, then renumbers the whole
        /// list. For example, in a list of three, index 1 moves to 2. Reselecting keeps the moved
        /// row highlighted.
        /// </summary>
        private void Down(AgencyProductViewModel model)
        {
            ObservableCollection<AgencyProductViewModel> list = ProductListView.ItemsSource as ObservableCollection<AgencyProductViewModel>;
            int idx = list.IndexOf(model);

            if (idx < (list.Count - 1))
            {
                list.Remove(model);
                list.Insert(idx + 1, model);
            }

            ProductOrderReset();
            ProductListView.SelectedItem = model;
        }




        /// <summary>
        /// Mirror of Down: moves one place up unless already first, renumbers and reselects.
        /// </summary>
        private void Up(AgencyProductViewModel model)
        {
            ObservableCollection<AgencyProductViewModel> list = ProductListView.ItemsSource as ObservableCollection<AgencyProductViewModel>;
            int idx = list.IndexOf(model);

            if (idx > 0)
            {
                list.Remove(model);
                list.Insert(idx - 1, model);
            }

            ProductOrderReset();
            ProductListView.SelectedItem = model;
        }

        /// <summary>
        /// Sets each sortSeq to its list position, so IsChanged later sees every moved product as
        /// changed and SavePayInfoButton_Click sends it.
        /// </summary>
        private void ProductOrderReset()
        {
            ObservableCollection<AgencyProductViewModel> list = ProductListView.ItemsSource as ObservableCollection<AgencyProductViewModel>;
            int i = 0;
            foreach (AgencyProductViewModel model in list)
            {
                model.Product.sortSeq = i++;
            }
        }

        /// <summary>
        /// SelectionChanged bubbles up from lists inside the tabs, so only events raised by the
        /// TabControl itself are handled. Choosing the price tab refetches the catalog and resets
        /// the amount dummy, discarding unsaved edits there.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                if (PriceSettingTab.IsSelected)
                {
                    products = ProductManager.Instance.GetAll(UserManager.Instance.MemberInfo.agencyId);
                    SetProducts(products);
                    SetDummyAgencyInfo();
                }
                else if (MemoSettingTab.IsSelected)
                {
                    InitSMSTab();
                    InitMemoTab();
                }
            }
        }

        #region 세탁완료문자 / 문자 문구 템플릿 / 레일앤행거 메모

        /// <summary>
        /// Reloads saved SMS templates from SmsManager, replacing any unsaved list changes, and
        /// shows the stored cleaning-complete message.
        /// </summary>
        private void InitSMSTab()
        {
            smsList.Clear();
            foreach (SMSVO smsInfo in SmsManager.Instance.GetSMSInfos())
            {
                SMSViewModel model = new SMSViewModel();
                model.SMS = smsInfo;
                model.SetDeleteAction(DeleteSMS);
                model.SetUpdateAction(UpdateSMS);
                smsList.Add(model);
            }

            SMSList.ItemsSource = smsList;

            CleaningCompleteContents.Text = Settings.Default.CleaningCompleteMessage;
        }

        /// <summary>
        /// Moves the template text into the editor and drops it from the list; unless the user adds
        /// it again, it is missing from the next save.
        /// </summary>
        private void UpdateSMS(SMSViewModel me)
        {
            SMSContents.Text = me.SMS.SMS;
            smsList.Remove(me);
        }

        /// <summary>
        /// Marks the entry and removes it from the list; because saving sends only what is in
        /// smsList, the template is dropped on save.
        /// </summary>
        private void DeleteSMS(SMSViewModel me)
        {
            me.ToBeDelete = true;
            smsList.Remove(me);
        }

        /// <summary>
        /// Warns when the SMS or memo editor still holds text that was never added. If the user
        /// goes on, it sends the full SMS and memo lists and stores the cleaning message and notice
        /// text.
        /// </summary>
        private void SaveMemoInfoButton_Click(object sender, RoutedEventArgs e)
        {
            bool bSave = true;
            if (!string.IsNullOrWhiteSpace(SMSContents.Text) || !string.IsNullOrWhiteSpace(MemoText.Text))
            {
                if (MessageBox.Show("저장 되지 않은 문자 혹은 메모가 있습니다. 진행하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    bSave = true;
                }
                else
                {
                    bSave = false;
                }
            }

            if (bSave)
            {
                List<SMSVO> smsVOList = new List<SMSVO>();

                // Entries flagged ToBeDelete are left out; together with the removals above, the
                // saved list is exactly what is on screen.
                foreach (SMSViewModel model in smsList)
                {
                    if (!model.ToBeDelete)
                    {
                        smsVOList.Add(model.SMS);
                    }
                }

                List<MemoVO> rnhList = new List<MemoVO>();
                foreach (MemoViewModel model in memoList)
                {
                    if (!model.ToBeDelete)
                    {
                        rnhList.Add(model.Memo);
                    }
                }

                // 세탁완료 문자메시지
                Settings.Default.CleaningCompleteMessage = CleaningCompleteContents.Text;

                SmsManager.Instance.Save(smsVOList);
                MemoManager.Instance.Save(rnhList);

                Settings.Default.Notice = SaveNotice.Text;

                Settings.Default.Save();
                MessageBox.Show("저장 성공");
            }
        }

        /// <summary>
        /// Blank text is ignored. Length is measured in code page 949 bytes, where ASCII letters
        /// take one byte and Hangul syllables two, so 80 Hangul characters (160 bytes) pass the 140
        /// limit and need confirmation.
        /// </summary>
        private void AddSMSButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(SMSContents.Text))
            {
                bool bSave = true;
                if (System.Text.Encoding.GetEncoding(949).GetBytes(SMSContents.Text).Length > 140)
                {
                    bSave = false;
                    if (MessageBox.Show("140byte가 초과하여 MMS로 전송됩니다. 그래도 설정 하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        bSave = true;
                    }
                }

                if (bSave)
                {
                    SMSVO sms = new SMSVO();
                    sms.SMS = SMSContents.Text;

                    SMSViewModel model = new SMSViewModel();
                    model.SMS = sms;
                    model.SetDeleteAction(DeleteSMS);
                    model.SetUpdateAction(UpdateSMS);

                    smsList.Add(model);
                    SMSContents.Text = "";
                }
            }
        }

        /// <summary>
        /// Reloads saved memos from MemoManager, replacing any unsaved list changes.
        /// </summary>
        private void InitMemoTab()
        {
            memoList.Clear();

            List<MemoVO> rhnList = MemoManager.Instance.GetMemoInfos();

            foreach (MemoVO rhnInfo in rhnList)
            {
                MemoViewModel model = new MemoViewModel();
                model.Memo = rhnInfo;
                model.SetDeleteAction(DeleteMemo);
                model.SetUpdateAction(UpdateMemo);
                memoList.Add(model);
            }

            MemoList.ItemsSource = memoList;
        }

        /// <summary>
        /// Blank text is ignored; the memo exists only in the list until SaveMemoInfoButton_Click
        /// sends it.
        /// </summary>
        private void AddMemoButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(MemoText.Text))
            {
                MemoVO Memo = new MemoVO();
                Memo.Memo = MemoText.Text;

                MemoViewModel model = new MemoViewModel();
                model.Memo = Memo;
                model.SetDeleteAction(DeleteMemo);
                model.SetUpdateAction(UpdateMemo);

                memoList.Add(model);
                MemoText.Text = "";
            }
        }

        /// <summary>
        /// Same edit pattern as UpdateSMS: text goes back to the editor and the entry leaves the
        /// list until re-added.
        /// </summary>
        private void UpdateMemo(MemoViewModel me)
        {
            MemoText.Text = me.Memo.Memo;
            memoList.Remove(me);
        }

        private void DeleteMemo(MemoViewModel me)
        {
            me.ToBeDelete = true;
            memoList.Remove(me);
        }
        #endregion

        #region 수선항목 관리
        /// <summary>
        /// Reloads the manager's repair items and rebuilds the bound collection; MenuJob calls it
        /// on every show.
        /// </summary>
        private void InitRepairItems()
        {
            RepairItemInfoManager.Instance.InitRepairItemInfo();

            repairItemCollection.Clear();

            foreach (RepairItemVO repairItem in RepairItemInfoManager.repairItems)
            {
                RepairItemViewModel model = new RepairItemViewModel();
                model.RepairItem = repairItem;
                model.SetDeleteAction(DeleteRepairItem);
                repairItemCollection.Add(model);
            }
        }

        /// <summary>
        /// Deletes through the manager first, then drops the row from the view.
        /// </summary>
        private void DeleteRepairItem(RepairItemViewModel vm)
        {
            RepairItemInfoManager.Instance.DeleteRepairItem(vm.RepairItem);
            repairItemCollection.Remove(vm);
        }

        /// <summary>
        /// Needs both a name and an integer amount. A null result from AddRepairItem is reported as
        /// a duplicate, and the inputs are kept so the user can correct them.
        /// </summary>
        private void AddRepairItemButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(RepairItemText.Text) && !string.IsNullOrWhiteSpace(RepairItemAmountText.Text))
            {
                int amount = 0;

                if (int.TryParse(RepairItemAmountText.Text, out amount))
                {
                    RepairItemVO repairItem = RepairItemInfoManager.Instance.AddRepairItem(RepairItemText.Text, amount);

                    if (repairItem != null)
                    {
                        RepairItemViewModel model = new RepairItemViewModel();
                        model.RepairItem = repairItem;
                        model.SetDeleteAction(DeleteRepairItem);
                        repairItemCollection.Add(model);

                        RepairItemText.Text = "";
                        RepairItemAmountText.Text = "";
                    }
                    else
                    {
                        MessageBox.Show("등록에 실패했습니다. 동일한 항목은 등록할 수 없습니다.");
                    }
                }
                else
                {
                    MessageBox.Show("가격은 숫자만 입력하세요.");
                }
            }
        }

        /// <summary>
        /// 세탁완료문자 전송 문자열 본문의 커서 위치에 태그 추가
        /// </summary>
        /// <param name="tag">추가할 태그</param>
        private void CleaningCompleteAddSMSTag(string tag)
        {
            // Focus comes first so CaretIndex holds the user's last position. Replacing Text moves
            // the caret, so Select puts it after the tag. Example: text "abc", caret 1, tag "#X"
            // gives "a#Xbc" with the caret at 3.
            CleaningCompleteContents.Focus();
            int carret = CleaningCompleteContents.CaretIndex;
            CleaningCompleteContents.Text = CleaningCompleteContents.Text.Insert(carret, tag);
            CleaningCompleteContents.Select(carret + tag.Length, 0);
        }

        /// <summary>
        /// 세탁완료문자 전송 문자열 본문에 고객명 추가
        /// </summary>
        private void AddCustomerNameButton_Click(object sender, RoutedEventArgs e)
        {
            CleaningCompleteAddSMSTag(SmsManager.TEMPLATE_USER_NAME);
        }

        /// <summary>
        /// 세탁완료문자 전송 문자열 본문에 고객번호 추가
        /// </summary>
        private void AddCustomerIdButton_Click(object sender, RoutedEventArgs e)
        {
            CleaningCompleteAddSMSTag(SmsManager.TEMPLATE_USER_ID);
        }

        /// <summary>
        /// 세탁완료문자 전송 문자열 본문에 영수증번호 추가
        /// </summary>
        private void AddReceiptNumberButton_Click(object sender, RoutedEventArgs e)
        {
            CleaningCompleteAddSMSTag(SmsManager.TEMPLATE_RECEIPT_NO);
        }

        /// <summary>
        /// 세탁완료문자 전송 문자열 본문에 현재일 추가
        /// </summary>
        private void AddDateButton_Click(object sender, RoutedEventArgs e)
        {
            CleaningCompleteAddSMSTag(SmsManager.TEMPLATE_DATE);
        }

        #region 문자 템플릿 입력
        /// <summary>
        /// Same caret-preserving insert as CleaningCompleteAddSMSTag, but for the template editor.
        /// </summary>
        private void AddSMSTag(string tag)
        {
            SMSContents.Focus();
            int carret = SMSContents.CaretIndex;
            SMSContents.Text = SMSContents.Text.Insert(carret, tag);
            SMSContents.Select(carret + tag.Length, 0);
        }

        private void AddCustomerNameButton_Click1(object sender, RoutedEventArgs e)
        {
            AddSMSTag(SmsManager.TEMPLATE_USER_NAME);
        }

        private void AddCustomerIdButton_Click1(object sender, RoutedEventArgs e)
        {
            AddSMSTag(SmsManager.TEMPLATE_USER_ID);
        }

        private void AddReceiptNumberButton_Click1(object sender, RoutedEventArgs e)
        {
            AddSMSTag(SmsManager.TEMPLATE_RECEIPT_NO);
        }

        private void AddDateButton_Click1(object sender, RoutedEventArgs e)
        {
            AddSMSTag(SmsManager.TEMPLATE_DATE);
        }
        #endregion

        #endregion

        private void AddProduct_Click(object sender, RoutedEventArgs e)
        {
            AddProduct();
        }

        /// <summary>
        /// Asks the server how many orders use the product. Zero means it is deleted, a negative
        /// count means an error with the manager's last error as the caption, and a positive count
        /// refuses deletion.
        /// </summary>
        private void RemoveProduct_Click(object sender, RoutedEventArgs e)
        {
            if (ProductListView.SelectedItem != null)
            {
                AgencyProductViewModel model = ProductListView.SelectedItem as AgencyProductViewModel;

                int orderCount = ProductManager.Instance.GetOrderProductCount(model.Product);
                if (orderCount == 0)
                {
                    RemoveProduct(model);
                }
                else if (orderCount < 0)
                {
                    MessageBox.Show("삭제 중 오류가 발생했습니다.", ProductManager.LastError);
                }
                else
                {
                    MessageBox.Show("해당 품목에 주문이 존재하기 때문에 삭제할 수 없습니다.");
                }
            }
        }

        /// <summary>
        /// No confirmation here. On success it removes the product from the view and the current
        /// category's list, then refreshes both caches; the favorites list is not touched.
        /// </summary>
        private void RemoveProduct(AgencyProductViewModel model)
        {
            if (ProductManager.Instance.RemoveProduct(model.Product))
            {
                MessageBox.Show("삭제 성공");
                (ProductListView.ItemsSource as ObservableCollection<AgencyProductViewModel>).Remove(model);
                currentCategory.Category.agencyProducts.Remove(model.Product);
                GetProducts();
                GetFavorite();
            }
            else
            {
                MessageBox.Show("삭제 실패");
            }
        }

        /// <summary>
        /// Products can be added only to a real category, never to favorites. A price that is not
        /// an integer stops the add. The server response, which holds the product's codes, is what
        /// gets stored and shown.
        /// </summary>
        private void AddProduct()
        {
            if (currentCategory != null && currentCategory.Category.ctgryCode != "CAT000")
            {
                if (!string.IsNullOrWhiteSpace(AddProductName.Text) && !string.IsNullOrWhiteSpace(AddProductPrice.Text))
                {
                    int price;

                    if (!int.TryParse(AddProductPrice.Text, out price))
                    {
                        MessageBox.Show("가격은 숫자만 입력 하세요");
                        return;
                    }

                    AgencyProductVO request = new AgencyProductVO();
                    request.ctgryCode = currentCategory.Category.ctgryCode;
                    request.agencyId = UserManager.Instance.MemberInfo.agencyId;

                    request.prdNm = AddProductName.Text;
                    request.prdPc = price;
                    request.favorite = "N";
                    request.prdNm = AddProductName.Text;
                    AgencyProductVO response = ProductManager.Instance.AddProduct(request);

                    if (response != null)
                    {
                        MessageBox.Show("등록 성공");
                        // The returned product joins the current category's list so it survives a
                        // later category switch without refetching.
                        currentCategory.Category.agencyProducts.Add(response);
                        GetProducts();
                        GetFavorite();

                        AgencyProductViewModel model = new AgencyProductViewModel();
                        
                        // Callbacks are wired the same way as in ShowProductList, so the new row
                        // supports move, favorite and remove.
                        model.SetDownAction(Down);
                        model.SetUpAction(Up);
                        model.SetHabitueAction(SetToFavorite);
                        model.SetRemoveAction(RemoveMe);
                        model.Product = response;

                        (ProductListView.ItemsSource as ObservableCollection<AgencyProductViewModel>).Add(model);
                        // Selecting and scrolling bring the new row into view at the bottom of the
                        // list.
                        ProductListView.SelectedItem = model;
                        ProductListView.ScrollIntoView(ProductListView.SelectedItem);
                    }
                    else
                    {
                        MessageBox.Show("등록 실패");
                    }
                }
            }
            else
            {
                MessageBox.Show("품목을 추가할 대분류(카테고리)를 선택하세요.");
            }
        }

        /// <summary>
        /// Owner is set so the dialog centers and stays above the main window; the code uses no
        /// result from it.
        /// </summary>
        private void SearchPostNumberButton_Click(object sender, RoutedEventArgs e)
        {
            SearchPostNumberPopup popup = new SearchPostNumberPopup();
            popup.Owner = Window.GetWindow((DependencyObject)this);
            popup.ShowDialog();
        }



        /// <summary>
        /// Only a true dialog result refetches the full agency record and rebinds the base info
        /// panel. The amount dummy is not recopied here.
        /// </summary>
        private void AgencyPictureShowButton_Click(object sender, RoutedEventArgs e)
        {
            ShowAgencyPicturePopup popup = new ShowAgencyPicturePopup();
            bool? result = popup.ShowDialog();
            if (result == true)
            {
                // 팝업으로 실행 되므로 온전한 업체 정보를 받기 위해 다시 업체 정보를 조회 함.
                UserManager.Instance.MemberInfo = UserManager.Instance.GetAgencyInfo(UserManager.Instance.MemberInfo.userId);
                BaseInfoPanel.DataContext = UserManager.Instance.MemberInfo;
            }
        }

        /// <summary>
        /// Opens the location popup with the agency's stored coordinates and false as its third
        /// argument.
        /// </summary>
        private void AgencyLocationShowButton_Click(object sender, RoutedEventArgs e)
        {
            ShowLocationPopup popup = new ShowLocationPopup(UserManager.Instance.MemberInfo.xdnts, UserManager.Instance.MemberInfo.ydnts, false);
            popup.ShowDialog();
        }

        /// <summary>
        /// Loads the chosen file through ExcelUtil with the header flag true and hands the first
        /// table to the import window. Empty results show a message, and only IOException is caught
        /// and shown.
        /// </summary>
        private void ImportCustomerButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openDlg = new OpenFileDialog();
            bool? dlgResult = openDlg.ShowDialog();
            if (dlgResult.HasValue && dlgResult.Value == true)
            {
                try
                {
                    DataSet ds = ExcelUtil.LoadExcel(openDlg.FileName, true);

                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        ImportUserWindow importWin = new ImportUserWindow(ds.Tables[0]);
                        importWin.Owner = Window.GetWindow((DependencyObject)this); ;
                        importWin.ShowDialog();
                    }
                    else
                    {
                        MessageBox.Show("선택한 파일에는 사용자 정보가 없습니다.");
                    }
                }
                catch (IOException ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes on the server, then drops the product from the shown list
        /// and the favorites list. Unlike RemoveProduct, it skips the order check and does not
        /// refresh the caches.
        /// </summary>
        private void RemoveMe(AgencyProductViewModel target)
        {
         
            string str = target.Product.prdNm;
            if (MessageBox.Show(string.Format("'{0}'을 삭제하시겠습니까?", str), "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var check = ProductManager.Instance.RemoveProduct(target.Product);
                if (check)
                {
                    MessageBox.Show("삭제되었습니다.");
                    prodList.Remove(target);
                    favVo.agencyProducts.Remove(target.Product);
                }
            }
        }

        /// <summary>
        /// 즐겨찾기에 등록시키거나 뺌
        /// </summary>
        /// <param name="target"></param>
        private void SetToFavorite(AgencyProductViewModel target)
        {
            // The branch is chosen by the value already in favorite. When it holds "Y", the add
            // prompt runs and a decline or failure sets it back to "N". Otherwise the removal
            // prompt runs and a decline or failure restores "Y".
            string str = target.Product.prdNm;
            if (target.Product.favorite.Equals("Y"))
            {
                if (MessageBox.Show(string.Format("'{0}'을 즐겨찾기에 추가하시겠습니까?", str), "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // A fresh request object carries only the identifying fields, price, name and
                    // new flag; sort sequences are not sent.
                    AgencyProductVO product = new AgencyProductVO();
                    product.agencyId = target.Product.agencyId;
                    product.ctgryCode = target.Product.ctgryCode;
                    product.prdCode = target.Product.prdCode;
                    product.prdPc = target.Product.prdPc;
                    product.prdNm = target.Product.prdNm;
                    product.favorite = "Y";
                    var check = ProductManager.Instance.UpdateProduct(product);
                    if (check)
                    {
                        MessageBox.Show("즐겨찾기에 추가되었습니다.");
                        GetProducts();
                        GetFavorite();
                        // The shown list changes only while favorites is on screen; the favorites
                        // category's own list is updated in either case.
                        if (seleteFav.Equals("Fav"))
                        {
                            prodList.Add(target);
                        }
                        favVo.agencyProducts.Add(target.Product);
                    }
                    else
                    {
                        target.Product.favorite = "N";
                        MessageBox.Show("즐겨찾기에 추가가 실패했습니다.");
                    }

                }
                else
                {
                    target.Product.favorite = "N";
                }
            }
            else
            {
                if (MessageBox.Show(string.Format("'{0}'을 즐겨찾기에서 삭제하시겠습니까?", str), "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Same request shape as the add branch, with the flag set to "N".
                    AgencyProductVO product = new AgencyProductVO();
                    product.agencyId = target.Product.agencyId;
                    product.ctgryCode = target.Product.ctgryCode;
                    product.prdCode = target.Product.prdCode;
                    product.prdPc = target.Product.prdPc;
                    product.prdNm = target.Product.prdNm;
                    product.favorite = "N";
                    var check = ProductManager.Instance.UpdateProduct(product);
                    if (check)
                    {
                        MessageBox.Show("즐겨찾기에서 삭제되었습니다.");
                        GetProducts();
                        GetFavorite();
                        // Removing from the visible list applies only to the favorites view; in a
                        // normal category the product stays listed.
                        if (seleteFav.Equals("Fav"))
                        {
                            prodList.Remove(target);
                        }
                        favVo.agencyProducts.Remove(target.Product);
                    }
                    else
                    {
                        target.Product.favorite = "Y";
                        MessageBox.Show("즐겨찾기에서 삭제 실패했습니다.");
                    }
                }
                else
                {
                    target.Product.favorite = "Y";
                }
            }
        }
    }
}
