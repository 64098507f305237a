/*
 * Displays one member by keeping it and binding the control's customer info grid to it.
 */
using System.Windows.Controls;
using PelnoZa.VO;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    ///     Interaction logic for CustomerListItemControl.xaml
    /// </summary>
    public partial class CustomerListItemControl : UserControl
    {
        public MemberVO Member { get; set; }

        public CustomerListItemControl(MemberVO member)
        {
            InitializeComponent();
            Member = member;
            // Only this grid gets the member as data context, and setting Member later does not
            // rebind it.
            CustomerInfoGrid.DataContext = member;
        }
    }
}
