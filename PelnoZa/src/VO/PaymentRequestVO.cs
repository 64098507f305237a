/*
 * Holds a payment request's ids, total price, registration time and order number, with list and
 * single JsonData result wrappers. It has no change notification.
 */
using System;
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class PaymentRequestListJson : JsonData
	{
		public List<PaymentRequestVO> result { get; set; }
	}
	public class PaymentRequestJson : JsonData
	{
		public PaymentRequestVO result { get; set; }
	}
	public class PaymentRequestVO
	{
		public string steId { get; set; }

		public string userId { get; set; }

		public int psitnId { get; set; }

		public int? priceTotal { get; set; }

		public DateTime? frstRegistPnttm { get; set; }

		public int? orderSn { get; set; }
	}
}
