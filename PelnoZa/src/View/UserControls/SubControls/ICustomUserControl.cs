namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// A page of the main menu: MainControl calls MenuJob when the page is entered and
    /// PrevMenuJob when it is left.
    /// </summary>
    public interface ICustomUserControl
    {
        void MenuJob();

        void PrevMenuJob();
    }
}
