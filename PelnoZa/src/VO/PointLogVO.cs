/*
 * Records one point change for a user at an agency, with a list wrapper. type is meant to hold ADD
 * "0" or USE "1", but it is a plain string that nothing restricts.
 */
using System;
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class PointLogVOListJson : JsonData
	{
		public List<PointLogVO> result { get; set; }
	}
	public class PointLogVO
	{
		public const string ADD = "0";

		public const string USE = "1";

		public int agencyId { get; set; }

		public string userId { get; set; }

		public DateTime frstRegistPnttm { get; set; }

		public string type { get; set; }

		public int point { get; set; }

		public int? orderSn { get; set; }
	}
}
