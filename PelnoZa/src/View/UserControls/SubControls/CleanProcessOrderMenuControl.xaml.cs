/*
 * Turns clicks on six order buttons into integer menu codes and hands them to whoever subscribes
 * to OnMenuJob. Each button carries its code in its Tag, and one shared click handler reads the
 * Tag and raises the event.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// CleanProcessOrderMenuControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CleanProcessOrderMenuControl : UserControl
    {
        public delegate void MenuJobDelegate(int menuID);

        /// <summary>
        /// Raised with the clicked button's code, for example 10 for ASButton.
        /// </summary>
        public event MenuJobDelegate OnMenuJob;

        public CleanProcessOrderMenuControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named buttons exist only after the XAML
            // has loaded.
            Init();
        }

        private void Init()
        {
            CleaningOrderButton.Tag = MenuID.CLEANING_ORDER_MENU;
            CleaningDoneOrderButton.Tag = MenuID.CLEANING_DONE_ORDER_MENU;
            DeliveryOrderButton.Tag = MenuID.DELIVERY_DONE_ORDER_MENU;
            DeleteOrderButton.Tag = MenuID.DELETE_ORDER_MENU;
            ReceiptOrderButton.Tag = MenuID.RECEIPT_ORDER_MENU;
            ASButton.Tag = MenuID.AS_ORDER_MENU;
        }

        /// <summary>
        /// Only six of these codes (2, 3, 4, 6, 7, 10) are assigned to buttons here.
        /// </summary>
        public class MenuID
        {
            public const int UNKNOWN = 0;
            public const int ADD_ORDER_MENU = 1;
            public const int CLEANING_ORDER_MENU = 2;
            public const int CLEANING_DONE_ORDER_MENU = 3;
            public const int DELIVERY_DONE_ORDER_MENU = 4;
            public const int CLAIM_OREDER_MENU = 5;
            public const int DELETE_ORDER_MENU = 6;
            public const int RECEIPT_ORDER_MENU = 7;
            public const int SEND_SMS_MENU = 8;
            public const int DELIVERY_ORDER_MENU = 9;
            public const int AS_ORDER_MENU = 10;
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the sender being a Button whose Tag holds an int set in Init, since the
            // Tag is unboxed directly.
            DoMenuJob((int)(sender as Button).Tag);
        }

        private void DoMenuJob(int menuID)
        {
            // With no subscriber, a click does nothing.
            if (OnMenuJob != null)
            {
                OnMenuJob(menuID);
            }
        }
    }
}
