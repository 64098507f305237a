/*
 * Defines two payment result shapes. CATPaymentResultVO keeps every field as a string.
 * PaymentResultVO extends PaymentRequestVO with result, approval, price and customer fields, so a
 * result also carries all the request fields. List and single JsonData wrappers exist only for
 * PaymentResultVO, and none of these classes raise change notifications.
 */
using System;
using System.Collections.Generic;

namespace PelnoZa.VO
{
	/// <summary>
	/// Every value here is a string, including amount, vat and approveDatetime, so any arithmetic
	/// or date handling needs parsing first.
	/// </summary>
	public class CATPaymentResultVO
	{
		public string serviceCode { get; set; }

		public string rejectCode { get; set; }

		public string cancelMsg1 { get; set; }

		public string cancelMsg2 { get; set; }

		public string approveDatetime { get; set; }

		public string amount { get; set; }

		public string vat { get; set; }

		public string approveNo { get; set; }

		public string distCode { get; set; }

		public string cardCode { get; set; }

		public string distName { get; set; }

		public string cardName { get; set; }

		public string deptCode { get; set; }

		public string cardNo { get; set; }

		public string divideMonths { get; set; }

		public string serialNo { get; set; }

		public string catId { get; set; }

		public string signData { get; set; }

		public string cashReceiptCode { get; set; }

		public string cashMsg1 { get; set; }
	}
	public class PaymentResultListJson : JsonData
	{
		public List<PaymentResultVO> result { get; set; }
	}
	public class PaymentResultJson : JsonData
	{
		public PaymentResultVO result { get; set; }
	}
	public class PaymentResultVO : PaymentRequestVO
	{
		public string setleId { get; set; }

		public string resultCode { get; set; }

		public string appDate { get; set; }

		public string appTIme { get; set; }

		public int? toPrice { get; set; }

		/// <summary>
		/// frstRegisterPnttm is a separate property from the inherited frstRegistPnttm; setting one
		/// leaves the other unchanged.
		/// </summary>
		public DateTime? frstRegisterPnttm { get; set; }

		public string resultMsg { get; set; }

		public string payMethod { get; set; }

		public int? psitnErn { get; set; }

		public int? psitnErnrt { get; set; }

		public string useYn { get; set; }

		public string cardNumber { get; set; }

		public string approvalNumber { get; set; }

		public string userNm { get; set; }

		public string moblphonNo { get; set; }
	}
}
