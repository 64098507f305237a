/*
 * Extends an order with its list of line items, and adds list and single JsonData result wrappers
 * for it.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class OrderOrderDetailsListJson : JsonData
	{
		public List<OrderOrderDetailsVO> result { get; set; }
	}
	public class OrderOrderDetailsJson : JsonData
	{
		public OrderOrderDetailsVO result { get; set; }
	}
	public class OrderOrderDetailsVO : OrderVO
	{
		public List<OrderDetailVO> orderDetails { get; set; }
	}
}
