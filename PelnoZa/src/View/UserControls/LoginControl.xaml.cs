/*
 * Runs the login form. It fills the ID and password from saved user settings, checks the entered
 * credentials through the user manager when OK is clicked, and reports the outcome to listeners
 * through OnLogin. The SynchronizationContext captured in the constructor is where the check and
 * the loading-panel updates run. The save-ID and auto-login checkboxes write their flags to
 * settings at once. A successful login stores the ID, and with auto-login on it also stores the
 * password, encrypted with Windows data protection for the current user.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.UserControls
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// Listeners get true and the user manager's member info on success, or false and null on
        /// failure.
        /// </summary>
        public delegate void LoginResultDelegate(bool isSuccess, VO.AgencyMemberVO member);

        public event LoginResultDelegate OnLogin;

        public LoginControl()
        {
            InitializeComponent();
            // Captured on the thread that creates the control, so later posts run where the
            // controls can be touched. If no context is current this is null, and the later Post
            // calls throw.
            this.synchronizationContext = SynchronizationContext.Current;

            Init();
        }

        private readonly SynchronizationContext synchronizationContext;

        private void Init()
        {
            if (Properties.Settings.Default.IsSaveID)
            {
                this.idText.Text = Properties.Settings.Default.ID;
                this.SaveIDCheckBox.IsChecked = true;
            }

            // This runs after the save-ID block, so with auto-login on, the ID and password are
            // filled even when save-ID is off.
            if (Properties.Settings.Default.IsAutoLogin)
            {
                this.idText.Text = Properties.Settings.Default.ID;
                // If the stored value can't be decrypted, UnprotectPassword returns the stored
                // text unchanged.
                this.passwordText.Password = UnprotectPassword(Properties.Settings.Default.Password);

                this.AutoLoginCheckBox.IsChecked = true;
            }

            idText.Focusable = true;
            idText.Focus();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Both the panel change and the login are queued to the captured context; neither runs
            // before this handler returns.
            ShowHideLoadingPanel(true);
            DoLogin();
        }

        private async void DoLogin()
        {
            // The task only posts back to the captured context, so LoginCheck, the settings writes
            // and OnLogin all run on the UI thread, where idText and passwordText can be read.
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    if (Management.UserManager.Instance.LoginCheck(idText.Text, passwordText.Password))
                    {
                        // With the flag off, nothing is written here and the last saved ID stays
                        // in settings.
                        if (Properties.Settings.Default.IsSaveID)
                        {
                            Properties.Settings.Default.ID = idText.Text;
                        }

                        if (Properties.Settings.Default.IsAutoLogin)
                        {
                            Properties.Settings.Default.ID = idText.Text;
                            // Only the encrypted form from ProtectPassword is written to settings.
                            Properties.Settings.Default.Password = ProtectPassword(passwordText.Password);
                        }

                        // This runs on every successful login, including when neither flag is set.
                        Properties.Settings.Default.Save();

                        if (OnLogin != null)
                        {
                            OnLogin(true, PelnoZa.Management.UserManager.Instance.MemberInfo);
                        }
                    }
                    else
                    {
                        if (OnLogin != null)
                        {
                            OnLogin(false, null);
                        }
                    }

                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Encrypts with DPAPI for the current Windows user, then Base64-encodes the bytes so they
        /// fit in a string setting. Null or empty input is returned unchanged.
        /// </summary>
        private static string ProtectPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return password;
            }

            var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Reverses ProtectPassword. Input that isn't valid Base64, or data this user can't
        /// decrypt, is returned as the stored string itself, so those two failures don't throw
        /// here.
        /// </summary>
        internal static string UnprotectPassword(string stored)
        {
            if (string.IsNullOrEmpty(stored))
            {
                return stored;
            }

            try
            {
                var data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return stored;
            }
            catch (CryptographicException)
            {
                return stored;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application with exit code 1.
            Application.Current.Shutdown(1);
        }

        private void FindIdPwdButton_Click(object sender, RoutedEventArgs e)
        {
            var popup = new PelnoZa.View.Popup.FindIdPwdPopup()
            {
                Owner = Window.GetWindow(this)
            };
            popup.ShowDialog();
        }

        private void OnIDChanged(object sender, TextChangedEventArgs e)
        {
            if (idText.Text == string.Empty)
            {
                this.idHint.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, not Collapsed, keeps the hint's layout space, so the form doesn't shift
                // while typing.
                this.idHint.Visibility = Visibility.Hidden;
            }
        }

        private void OnPwdChanged(object sender, RoutedEventArgs e)
        {
            if (passwordText.Password == string.Empty)
            {
                this.pwdHint.Visibility = Visibility.Visible;
            }
            else
            {
                this.pwdHint.Visibility = Visibility.Hidden;
            }
        }

        private void CustomerCenterButton_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://customer-center.example/help");
        }

        private void SaveIDCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Each checkbox handler saves at once, so the flag persists even if no login follows.
            Properties.Settings.Default.IsSaveID = true;
            Properties.Settings.Default.Save();
        }

        private void SaveIDCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsSaveID = false;
            Properties.Settings.Default.Save();
        }

        private void AutoLoginCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsAutoLogin = true;
            Properties.Settings.Default.Save();
        }

        private void AutoLoginCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsAutoLogin = false;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Because the method is async void and posts through the captured context, callers get no
        /// completion signal, and the change lands later on the UI thread.
        /// </summary>
        private async void ShowHideLoadingPanel(bool visible)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    this.LoadingPanel.DeferedVisibility = visible;
                }, null);
            });
        }
    }
}
