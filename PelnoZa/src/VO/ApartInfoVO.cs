/*
 * Apartment name together with its list of dongs.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class ApartInfoVO
    {
        public string apartName { get; set; }
        public List<DongVO> dongs { get; set; }

        /// <summary>
        /// dongs starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public ApartInfoVO()
        {
            dongs = new List<DongVO>();
        }
    }
}
