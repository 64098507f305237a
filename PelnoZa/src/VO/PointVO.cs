/*
 * Holds a user's point amount per agency, with update audit fields, prepaid amount, habitue flag
 * and memo, plus a list wrapper. Note that frstRegistPnttm is a string while lastUpdusrPnttm is a
 * DateTime.
 */
using System;
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class PointVOListJson : JsonData
	{
		public List<PointVO> result { get; set; }
	}
	public class PointVO
	{
		public string userId { get; set; }

		public int agencyId { get; set; }

		public int amount { get; set; }

		public string lastUpdusrIp { get; set; }

		public DateTime lastUpdusrPnttm { get; set; }

		public string lastUpdusrId { get; set; }

		public string frstRegistPnttm { get; set; }

		public string habitueYn { get; set; }

		public int prePaid { get; set; }

		public string memo { get; set; }
	}
}
