/*
 * Draws the main menu as a row of toggle buttons, tracks one of them as the current menu, and
 * reports each switch through two events: OnPrevMenuJob with the ID of the menu being left, then
 * OnMenuJob with the ID entered. Each button's Tag holds its MenuID constant, set in Init, and the
 * handlers read the ID back from that Tag. Switches come from clicks or from ChangeMenuItem; the
 * exit, minimise, maximise and drag-area handlers act on the window instead.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PelnoZa.View.UserControls
{
    /// <summary>
    /// MainMenuControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainMenuControl : UserControl
    {
        /// <summary>
        /// Integer IDs shared with MainControl's selectMenuControl; MIN_MENU and MAX_MENU tag the
        /// window-size buttons handled by AdjustMenu_Click.
        /// </summary>
        public class MenuID
        {
            public const int UNKNOWN = 0;
            public const int HOME_MENU = 1;
            public const int CLEAN_PROCESS_MENU = 2;
            public const int CUSTOMER_MENU = 3;
            public const int PRESENT_CONDITION_MENU = 4;
            public const int OUT_AND_SUB_MENU = 5;
            public const int STATISTICS_MENU = 6;//통계메뉴
            public const int SOURCING_MENU = 7;
            public const int MONEYBOOK_MENU = 8;
            public const int BOARD_MENU = 9;
            public const int SETTING_MENU = 10;
            public const int REMOTE_MENU = 11;
            public const int EXIT_MENU = 12;

            public const int MIN_MENU = 98;
            public const int MAX_MENU = 99;
        }

        public delegate void MenuJobDelegate(int menuID);
        public event MenuJobDelegate OnPrevMenuJob;
        public event MenuJobDelegate OnMenuJob;

        #region 변수
        /// <summary>
        /// The button whose menu is shown; it is homeMenuButton after Init, and CurrentMenuID and
        /// the switch code read its Tag without a null check.
        /// </summary>
        ToggleButton currentMenuButton = null;
        #endregion

        public MainMenuControl()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // Tags hold boxed ints, so the (int) casts elsewhere unbox them; a button with no Tag
            // set would throw on that cast.
            homeMenuButton.Tag = MenuID.HOME_MENU;
            cleanProcessMenuButton.Tag = MenuID.CLEAN_PROCESS_MENU;
            customerMenuButton.Tag = MenuID.CUSTOMER_MENU;
            presentconditionMenuButton.Tag = MenuID.PRESENT_CONDITION_MENU;
            outAndSubMenuButton.Tag = MenuID.OUT_AND_SUB_MENU;
            statisticsMenuButton.Tag = MenuID.STATISTICS_MENU;
            MoneyBookMenuButton.Tag = MenuID.MONEYBOOK_MENU;
            boardMenuButton.Tag = MenuID.BOARD_MENU;
            settingMenuButton.Tag = MenuID.SETTING_MENU;
            remoteMenuButton.Tag = MenuID.REMOTE_MENU;
            exitMenuButton.Tag = MenuID.EXIT_MENU;

            minimumMenuButton.Tag = MenuID.MIN_MENU;
            maximumMenuButton.Tag = MenuID.MAX_MENU;

            homeMenuButton.IsChecked = true;
            currentMenuButton = homeMenuButton;
        }

        /// <summary>
        /// Unboxes the current button's Tag, e.g. 1 right after Init.
        /// </summary>
        public int CurrentMenuID { get { return (int)currentMenuButton.Tag; } }

        /// <summary>
        /// Switches the menu from code rather than a click, with the same event order as
        /// MenuButton_Click.
        /// </summary>
        public void ChangeMenuItem(int menuID)
        {
            ToggleButton menuItemControl = null;

            switch(menuID)
            {
                case MenuID.HOME_MENU:
                    {
                        menuItemControl = homeMenuButton;
                        break;
                    }
                case MenuID.CLEAN_PROCESS_MENU:
                    {
                        menuItemControl = cleanProcessMenuButton;
                        break;
                    }
                case MenuID.CUSTOMER_MENU:
                    {
                        menuItemControl = customerMenuButton;
                        break;
                    }
                case MenuID.PRESENT_CONDITION_MENU:
                    {
                        menuItemControl = presentconditionMenuButton;
                        break;
                    }
                case MenuID.OUT_AND_SUB_MENU:
                    {
                        menuItemControl = outAndSubMenuButton;
                        break;
                    }
                case MenuID.STATISTICS_MENU:
                    {
                        menuItemControl = statisticsMenuButton;
                        break;
                    }
                case MenuID.MONEYBOOK_MENU:
                    {
                        menuItemControl = MoneyBookMenuButton;
                        break;
                    }
                case MenuID.BOARD_MENU:
                    {
                        menuItemControl = boardMenuButton;
                        break;
                    }
                case MenuID.SETTING_MENU:
                    {
                        menuItemControl = settingMenuButton;
                        break;
                    }
                case MenuID.REMOTE_MENU:
                    {
                        menuItemControl = remoteMenuButton;
                        break;
                    }

            }
            // An ID with no case, such as EXIT_MENU or SOURCING_MENU, leaves menuItemControl
            // null and throws here.
            menuItemControl.IsChecked = true;
            // Asking for the menu already shown only re-checks its button and raises no events.
            if (currentMenuButton == menuItemControl)
            {
                return;
            }

            // The old view gets PrevMenuJob while currentMenuButton still points at it, then the
            // new button becomes current and gets MenuJob. For example, going from home (1) to
            // customer (3) raises OnPrevMenuJob(1), unchecks home, then raises OnMenuJob(3).
            DoPrevMenuJob((int)currentMenuButton.Tag);
            currentMenuButton.IsChecked = false;
            currentMenuButton = menuItemControl;
            DoMenuJob((int)currentMenuButton.Tag);
        }
        /// <summary>
        /// EXIT_MENU is handled before any switch, so it never becomes the current menu; Shutdown
        /// with exit code 1 runs only after a Yes answer.
        /// </summary>
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            if ((int)(sender as ToggleButton).Tag == MenuID.EXIT_MENU)
            {
                if (MessageBox.Show("청춘세탁을 종료하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Application.Current.Shutdown(1);
                }
                return;
            }

            // A ToggleButton clears IsChecked when clicked while checked, so clicking the current
            // menu again sets it back and raises no events.
            if (currentMenuButton == sender)
            {
                currentMenuButton.IsChecked = true;
                return;
            }

            DoPrevMenuJob((int)currentMenuButton.Tag);
            currentMenuButton.IsChecked = false;
            currentMenuButton = sender as ToggleButton;
            DoMenuJob((int)currentMenuButton.Tag);
        }

        private void DoPrevMenuJob(int menuID)
        {
            // Invoking an event with no handler throws NullReferenceException, so MainControl.Init
            // must attach handlers before any menu switch.
            OnPrevMenuJob.Invoke(menuID);
        }

        private void DoMenuJob(int menuID)
        {
            OnMenuJob.Invoke(menuID);
        }

        /// <summary>
        /// Maximise toggles between Maximized and Normal; from any other state it leaves
        /// WindowState unchanged.
        /// </summary>
        private void AdjustMenu_Click(object sender, RoutedEventArgs e)
        {
            if (sender == minimumMenuButton)
            {
                Window.GetWindow(this).WindowState = WindowState.Minimized;
            }
            else if (sender == maximumMenuButton)
            {
                if (Window.GetWindow(this).WindowState == WindowState.Maximized)
                {
                    Window.GetWindow(this).WindowState = WindowState.Normal;
                }
                else if (Window.GetWindow(this).WindowState == WindowState.Normal)
                {
                    Window.GetWindow(this).WindowState = WindowState.Maximized;
                }
            }

        }

        private void DragAreaGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, hence the
            // check.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                Window.GetWindow(this).DragMove();
            }
        }


    }
}
