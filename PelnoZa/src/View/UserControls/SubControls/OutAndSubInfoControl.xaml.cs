/*
 * Shows four header buttons and passes clicks on them to the parent as a numeric menu ID through
 * the HeaderButtonOn event. The constructor tags each button with its index from ButtonID, 0 to 3.
 * The click handler reads that tag back and raises the event only when a handler is attached, so
 * the tagging must happen before any click.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Log;
using PelnoZa.Management;

using Excel;
using PelnoZa.Util;
using PelnoZa.ViewModel;

namespace PelnoZa.View.UserControls.SubControls
{
    public partial class OutAndSubInfoControl : UserControl
    {
        private readonly SynchronizationContext synchronizationContext;
        private static readonly ILogger logger = new Logger(typeof(CustomerControl));

        public ObservableCollection<OutAndSubInfoViewModel> ItemCollection
        {
            get { return this.items; }
        }

        private ObservableCollection<OutAndSubInfoViewModel> items = new ObservableCollection<OutAndSubInfoViewModel>();

        /// <summary>
        /// Raised with the ButtonID value of the clicked button; OutAndSubControl subscribes to it.
        /// </summary>
        public event OutAndSubInfoHeaderDelegate HeaderButtonOn;
        public delegate void OutAndSubInfoHeaderDelegate(int menuID);

        public class ButtonID
        {
            public const int HEADERBUTTON_FIRST = 0;
            public const int HEADERBUTTON_SECOND = 1;
            public const int HEADERBUTTON_THIRD = 2;
            public const int HEADERBUTTON_FOURTH = 3;
        }

        public OutAndSubInfoControl()
        {
            InitializeComponent();

            this.Init();
        }

        private void Init()
        {
            this.CustomerHeaderButton_1st.Tag = OutAndSubInfoControl.ButtonID.HEADERBUTTON_FIRST;
            this.CustomerHeaderButton_2nd.Tag = OutAndSubInfoControl.ButtonID.HEADERBUTTON_SECOND;
            this.CustomerHeaderButton_3rd.Tag = OutAndSubInfoControl.ButtonID.HEADERBUTTON_THIRD;
            this.CustomerHeaderButton_4th.Tag = OutAndSubInfoControl.ButtonID.HEADERBUTTON_FOURTH;
        }

        private void CustomerHeaderButton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag is the boxed int set in Init, so unboxing to int succeeds only for the four
            // tagged buttons.
            this.HeaderButtonSet((int)(sender as Button).Tag);
        }

        private void HeaderButtonSet(int menuID)
        {
            // With no subscriber, the click is ignored.
            if (HeaderButtonOn != null)
            {
                this.HeaderButtonOn(menuID);
            }
        }
    }
}
