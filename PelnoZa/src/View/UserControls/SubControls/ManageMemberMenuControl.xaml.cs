/*
 * Provides a row of member-management buttons whose clicks are reported to the owner as menu IDs.
 * Init stores a MenuID constant in each button's Tag. The shared click handler unboxes that Tag
 * and raises OnMenuJob, which does nothing when no handler is attached, and the owner carries out
 * the job.
 */
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using PelnoZa.View.Popup;
using PelnoZa.VO;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// ManageMemberMenuControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ManageMemberMenuControl : UserControl
    {
        #region Class Member Variables
        /// <summary>
        /// Menu IDs delivered through OnMenuJob; only the values stored in a Tag by Init can come
        /// from a click.
        /// </summary>
        public class MenuID
        {
            public const int UNKNOWN = 0x00;

            public const int SET_HABITUE_MENU = 0x01;
            public const int SET_NORMAL_MEMBER_MENU = 0x02;
            public const int SET_VIP_MEMBER_MENU = 0x03;
            public const int SET_BLACK_MEMBER_MENU = 0x04;
            public const int SEND_SMS_MENU = 0x05;
            public const int DELETE_MEMBER_MENU = 0x06;
        }

        public delegate void MenuJobDelegate(int menuID);
        public event MenuJobDelegate OnMenuJob;
        #endregion

        #region Constructor

        public ManageMemberMenuControl()
        {
            InitializeComponent();
            Init();
        }
        #endregion Constructor

        private void Init()
        {
            SetNormalMemberButton.Tag = MenuID.SET_NORMAL_MEMBER_MENU;
            SetVIPMemberButton.Tag = MenuID.SET_VIP_MEMBER_MENU;
            SetBlackMemberButton.Tag = MenuID.SET_BLACK_MEMBER_MENU;

            SendSMSButton.Tag = MenuID.SEND_SMS_MENU;
            DeleteMemberButton.Tag = MenuID.DELETE_MEMBER_MENU;
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // Every button wired to this handler needs an int Tag from Init; any other Tag makes
            // the cast throw.
            DoMenuJob((int)(sender as Button).Tag);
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
