/*
 * Runs the startup steps before the main window opens: it refuses a second instance, shows the
 * logo splash, merges the localized string dictionary and checks the server for a newer version.
 * Update compares the server version with the version of PelnoZa.dll, or of this assembly if
 * reading that fails. When the server is newer it prepares fresh temp and backup folders and shows
 * UpdateForm modally, either automatically or after a Yes from the user. The main window opens
 * through StartupUri only after the update step and a fixed pause.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using UpdaterLib.Config;
using UpdaterLib.Model;
using UpdaterLib.Util;
using SolsaNor.Extra;
using SolsaNor.Properties;

namespace SolsaNorWin
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // More than one process named SolsaNor means another copy is running besides this one,
            // so a message is shown and the app shuts down.
            Process[] processes = Process.GetProcessesByName("SolsaNor");
            if (processes != null && processes.Length > 1)
            {
                MessageBox.Show("프로그램이 이미 실행 중입니다.");
                Application.Current.Shutdown();
                return;
            }

            LogoForm logoform = new LogoForm();

            logoform.Show();

            // The culture name picks the dictionary, so en-US loads StringDictionary.en-US.xaml;
            // if loading fails, the ko-KR dictionary is used. The strings must be merged before
            // Update, which looks up its message text by key.
            var language = CultureInfo.CurrentCulture.Name;

            try
            {
                ResourceDictionary dict = new ResourceDictionary();
                var source = new Uri(string.Format("/SolsaNor;component/Resources/StringDictionary.{0}.xaml", language), UriKind.Relative);
                dict.Source = source;
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
            catch
            {
                ResourceDictionary dict = new ResourceDictionary();
                var source = new Uri("/SolsaNor;component/Resources/StringDictionary.ko-KR.xaml", UriKind.Relative);
                dict.Source = source;
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
            
            
            
            
            System.Diagnostics.FileVersionInfo fvi = null;
            try
            {
                // If reading the version of PelnoZa.dll throws, the version of the running
                // assembly is compared instead.
                fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(string.Format("{0}/PelnoZa.dll", Environment.CurrentDirectory));
            }
            catch
            {
                fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            
            
            
            
            this.Update(fvi);

            // Keeps the splash on screen for four more seconds after the update step.
            System.Threading.Thread.Sleep(4000);

            logoform.Close();
            
            // Set last, so the main window opens only after any update has finished replacing
            // files.
            StartupUri = new System.Uri("pack://application:,,,/PelnoZa;component/MainWindow.xaml", System.UriKind.Absolute);
        }

        private void CreateTempFolder(SNTVersion version, out DirectoryInfo tempDir, out DirectoryInfo backupDir)
        {
            // Falls back from TEMP to TMP and then to the current directory.
            string tempPath = Environment.GetEnvironmentVariable("TEMP");
            if (tempPath == null || tempPath == string.Empty)
            {
                tempPath = Environment.GetEnvironmentVariable("TMP");
            }
            if (tempPath == null || tempPath == string.Empty)
            {
                tempPath = Environment.CurrentDirectory;
            }

            // Both folders are deleted and recreated for each version, giving
            // {temp}\SolsaNor\{version} and its Backup subfolder, so a rerun starts empty.
            tempDir = new DirectoryInfo(string.Format("{0}\\{1}\\{2}", tempPath, "SolsaNor", version.ToString()));
            if (tempDir.Exists)
            {
                tempDir.Delete(true);
            }
            tempDir.Create();

            backupDir = new DirectoryInfo(string.Format("{0}\\{1}\\{2}\\Backup", tempPath, "SolsaNor", version.ToString()));
            if (backupDir.Exists)
            {
                backupDir.Delete(true);
            }
            backupDir.Create();
        }

        private void Update(System.Diagnostics.FileVersionInfo fvi)
        {
            // Set before any UpdateChecker call, from the user-scoped UpgradeServerURL setting.
            UpdaterConfig.UPDATER_WEB_URL = string.Format("http://{0}/update", Settings.Default.UpgradeServerURL);
            // Any exception from the version check or the update is swallowed, and startup goes on
            // with the current files.
            try
            {
                SNTVersion latestVersion = UpdateChecker.GetServerVersion();

                // Compares major, then minor, then the server's Extra part against the file's
                // build part. A server at 2.3.5 against a file at 2.3.4 updates, while 2.2.9
                // against 2.3.0 does not.
                if ((latestVersion.Major > fvi.FileMajorPart) ||
                    (latestVersion.Major == fvi.FileMajorPart && latestVersion.Minor > fvi.FileMinorPart) ||
                    (latestVersion.Major == fvi.FileMajorPart && latestVersion.Minor == fvi.FileMinorPart && latestVersion.Extra > fvi.FileBuildPart))
                {


                    // With AutoUpgrade on, the update starts without asking; otherwise it starts
                    // only when the user answers Yes.
                    if (UpdaterLib.Properties.Settings.Default.AutoUpgrade)
                    {
                        DirectoryInfo tempDir, backupDir;
                        CreateTempFolder(latestVersion, out tempDir, out backupDir);
                        UpdateForm updateForm = new UpdateForm(tempDir, backupDir, latestVersion);
                        // ShowDialog blocks until UpdateForm closes itself after its worker ends.
                        updateForm.ShowDialog();
                    }
                    else
                    {
                        if (System.Windows.MessageBoxResult.Yes == System.Windows.MessageBox.Show(FindResource("NewVersionFound") as string, FindResource("MConfirm") as string, MessageBoxButton.YesNo, MessageBoxImage.Information))
                        {
                            DirectoryInfo tempDir, backupDir;
                            CreateTempFolder(latestVersion, out tempDir, out backupDir);
                            UpdateForm updateForm = new UpdateForm(tempDir, backupDir, latestVersion);
                            updateForm.ShowDialog();
                        }
                    }
                }
            }
            catch
            {
                
            }
        }
    }
}
