using System.Windows.Controls;

namespace PelnoZa.View.UserControls.SubControls.HomeControls
{
    /// <summary>
    /// The home Statistics tab: the selected day's figures (nowDateGrid, bound to an AgencyStateVO)
    /// and the day, week, month and year panels that set each period against the one before.
    /// HomeControl fills the Info objects and sets the grids' DataContext.
    /// </summary>
    public partial class HomeStatusViewControl : UserControl
    {
        public Info dayInfo;
        public Info weekInfo;
        public Info monthInfo;
        public Info yearInfo;

        public HomeStatusViewControl()
        {
            InitializeComponent();
        }
    }
}
