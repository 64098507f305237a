/*
 * Main window that merges the culture string dictionary and a global style before building itself.
 * It first shows a login control and swaps to the main control after a successful login. A login
 * arrives either from the login control's OnLogin event or, when auto-login is saved in settings,
 * from a startup check with the stored ID and password; both paths end in OnLogin. UI work is
 * posted back through the synchronization context captured in the constructor. The window size is
 * read from settings at start and written back on closing.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelnoZa.Management;
using PelnoZa.ViewModel;
using PelnoZa.VO;

namespace PelnoZa
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Captured in the constructor; Init and OnLogin post their UI updates through it so they
        /// run on the window's context.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;

        public MainWindow()
        {
            // Merged before InitializeComponent so resources looked up by the window's markup
            // already exist when it loads.
            LoadResourceDictionary();
            this.InitializeComponent();
            // Must be set before Init runs, because Init posts through it.
            synchronizationContext = SynchronizationContext.Current;
            Init();
        }

        private void LoadResourceDictionary()
        {
            
            Uri source = null;

            string culture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;

            ResourceDictionary resource = new ResourceDictionary();
            try
            {
                resource = new ResourceDictionary();

                // The current culture name picks the dictionary file. If assigning Source throws,
                // the catch loads the ko-KR dictionary instead.
                source = new Uri(string.Format($"/PelnoZa;component/Resources/StringDictionary.{culture}.xaml"), UriKind.Relative);
                resource.Source = source;

                Application.Current.Resources.MergedDictionaries.Add(resource);
            }
            catch (Exception)
            {
                resource = new ResourceDictionary();

                // Fallback when the culture-specific dictionary cannot be loaded.
                source = new Uri($"/PelnoZa;component/Resources/StringDictionary.ko-KR.xaml", UriKind.Relative);
                resource.Source = source;

                Application.Current.Resources.MergedDictionaries.Add(resource);
            }


            resource = new ResourceDictionary();

            // GlobalStyle is merged after the string dictionary on both the success and the
            // fallback path.
            source = new Uri($"/PelnoZa;component/Resources/GlobalStyle.xaml", UriKind.Relative);
            resource.Source = source;

            Application.Current.Resources.MergedDictionaries.Add(resource);
        }

        private async void Init()
        {
            // Restores the size that Window_Closing saved.
            Width = Properties.Settings.Default.WindowWidth;
            Height = Properties.Settings.Default.WindowHeight;

            // Manual logins from the control reach the same OnLogin path as auto-login.
            loginControl.OnLogin += LoginControl_OnLogin;

            await Task.Run(() => {

                // Posting back defers the auto-login check until after the constructor returns and
                // runs it on the captured context, not the pool thread.
                synchronizationContext.Post(o => {
                    
                   if(Properties.Settings.Default.IsAutoLogin)
                    {
                        // The stored password goes through LoginControl.UnprotectPassword before
                        // the check. On success the member info comes from UserManager.
                        if (UserManager.Instance.LoginCheck(Properties.Settings.Default.ID, View.UserControls.LoginControl.UnprotectPassword(Properties.Settings.Default.Password)))
                        {
                            OnLogin(true, UserManager.Instance.MemberInfo);
                        }
                        else
                        {
                            // A failed auto-login shows the failure popup through OnLogin.
                            OnLogin(false, null);
                        }
                    }

                }, null);
            });
        }

        private async void OnLogin(bool isSuccess, AgencyMemberVO member)
        {
            // Switches to the main control at once; the failure branch below switches back.
            loginControl.Visibility = Visibility.Hidden;
            mainControl.Visibility = Visibility.Visible;
            await Task.Run(async () => {

                // The 500 ms wait runs on a pool thread, so the UI thread is not blocked before
                // the posted work runs.
                await Task.Delay(500);

                synchronizationContext.Post(o => {

                    if (isSuccess)
                    {
                        // The main control and the apart, repair item and list view managers are
                        // initialized only after a successful login, and resizing is enabled then.
                        mainControl.Init();
                        ResizeMode = ResizeMode.CanResize;

                        ApartInfoManager.InitApartInfo();
                        RepairItemInfoManager.Instance.InitRepairItemInfo();
                        ListViewManager.InitListViewInfo();
                    }
                    else
                    {
                        // Restores the login view before the failure popup is shown.
                        loginControl.Visibility = Visibility.Visible;
                        mainControl.Visibility = Visibility.Hidden;
                        PelnoZa.View.Popup.AlertLoginFailPopup popup = new View.Popup.AlertLoginFailPopup();
                        // ShowDialog blocks until the failure popup is closed.
                        popup.ShowDialog();
                    }
                }, null);
            });
        }

        private void LoginControl_OnLogin(bool isSuccess, AgencyMemberVO member)
        {
            // Forwards the login control's event unchanged.
            OnLogin(isSuccess, member);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // ActualWidth and ActualHeight are saved so that Init restores this size on the next
            // start.
            PelnoZa.Properties.Settings.Default.WindowWidth = ActualWidth;
            PelnoZa.Properties.Settings.Default.WindowHeight = ActualHeight;
            PelnoZa.Properties.Settings.Default.Save();
        }
    }
}
