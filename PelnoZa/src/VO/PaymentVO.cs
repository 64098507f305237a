/*
 * Bundles one payment: amounts, points, prepaid flags as ints, agency and user. It also holds the
 * request, the result, the order with its line items and a point-log record, with list and single
 * JsonData wrappers.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class PaymentVOListJson : JsonData
	{
		public List<PaymentVO> result { get; set; }
	}
	public class PaymentVOJson : JsonData
	{
		public PaymentVO result { get; set; }
	}
	public class PaymentVO
	{
		public int isOnlyPrepaid { get; set; }

		public int isPrepaid { get; set; }

		public int payAmount { get; set; }

		public int usePoint { get; set; }

		public int addPoint { get; set; }

		public int agencyId { get; set; }

		public string userId { get; set; }

		public PaymentRequestVO req { get; set; }

		public PaymentResultVO res { get; set; }

		public OrderOrderDetailsVO order { get; set; }

		public PointLogVO pvo { get; set; }
	}
}
