/*
 * Unpaid order line for a user and an agency, with integer prices and used points. It derives from
 * ObservableObject, but no property notifies.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
    public class MemberUnpayOrderVO : ObservableObject
    {
        public string userId { get; set; }
        public int agencyId { get; set; }
        public int orderSn { get; set; }
        public int productPrice { get; set; }
        public int payPrice { get; set; }
        public int addPrice { get; set; }
        public int usePoint { get; set; }
    }
}
