/*
 * A single-select menu built from toggle buttons, where each button's Tag holds its menu ID.
 * Clicking a different button raises OnPrevMenuJob with the old ID, unchecks the old button and
 * then raises OnMenuJob with the new ID. Clicking the selected button only re-checks it and raises
 * nothing.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// CleanProcessStatusMenuControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CleanProcessStatusMenuControl : UserControl
    {
        public class MenuID
        {
            public const int UNKNOWN = 0;
            public const int ALL_MENU = 1;
            public const int READY_MENU = 2;
            public const int CLEANING_MENU = 3;
            public const int CLEANING_DONE_MENU = 4;
            public const int FINAL_FINISH_MENU = 5;
            public const int CLAIM_MENU = 6;
        }

        public delegate void MenuJobDelegate(int menuID);

        public event MenuJobDelegate OnPrevMenuJob;
        public event MenuJobDelegate OnMenuJob;

        /// <summary>
        /// Tracks the one checked button, whose Tag is read as the ID for both events.
        /// </summary>
        private ToggleButton currentMenuButton;

        public CleanProcessStatusMenuControl()
        {
            InitializeComponent();

            Init();
        }

        private void Init()
        {
            AllMenuButton.Tag = MenuID.ALL_MENU;
            ReadyMenuButton.Tag = MenuID.READY_MENU;
            CleaningMenuButton.Tag = MenuID.CLEANING_MENU;
            CleaningDoneMenuButton.Tag = MenuID.CLEANING_DONE_MENU;
            FinalFinishMenuButton.Tag = MenuID.FINAL_FINISH_MENU;
            ClaimMenuButton.Tag = MenuID.CLAIM_MENU;

            // Starting on the All menu raises no event, so listeners get no OnMenuJob for the
            // first selection.
            AllMenuButton.IsChecked = true;
            currentMenuButton = AllMenuButton;
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // A toggle button unchecks itself when clicked again, so it is re-checked here to keep
            // one menu selected.
            if (currentMenuButton == sender)
            {
                currentMenuButton.IsChecked = true;
                return;
            }

            // The old ID is read before currentMenuButton is reassigned, so the previous-job
            // listeners see the menu being left.
            DoPrevMenuJob((int)currentMenuButton.Tag);

            currentMenuButton.IsChecked = false;
            currentMenuButton = sender as ToggleButton;

            DoMenuJob((int)currentMenuButton.Tag);
        }

        private void DoPrevMenuJob(int menuID)
        {
            // With no subscribers, a click only changes which button is checked.
            if (OnPrevMenuJob != null)
            {
                OnPrevMenuJob(menuID);
            }
        }

        private void DoMenuJob(int menuID)
        {
            if (OnMenuJob != null)
            {
                OnMenuJob(menuID);
            }
        }
    }
}
