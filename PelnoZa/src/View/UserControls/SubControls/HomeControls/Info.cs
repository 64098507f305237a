using GalaSoft.MvvmLight;

namespace PelnoZa.View.UserControls.SubControls.HomeControls
{
    /// <summary>
    /// The figures of one period and of the period before it, for a comparison panel of
    /// HomeStatusViewControl. HomeControl fills a new one on every search before binding it, so
    /// its properties raise no change notifications.
    /// </summary>
    public class Info : ObservableObject
    {
        public string NowDate { get; set; }
        public string PreDate { get; set; }
        /// <summary>
        /// The year of the week panel; the week's NowDate and PreDate show only month and day.
        /// </summary>
        public string WeekYear { get; set; }

        public int OrderCount { get; set; }
        public int PickupCount { get; set; }
        public int DeliveryCount { get; set; }
        public int PayAmount { get; set; }

        public int PreOrderCount { get; set; }
        public int PrePickupCount { get; set; }
        public int PreDeliveryCount { get; set; }
        public int PrePayAmount { get; set; }
    }
}
