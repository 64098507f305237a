/*
 * Pairs a MemberVO with a nullable collect-hope date.
 */
using System;

namespace PelnoZa.VO
{
    public class DummyMemberVO
    {
        public MemberVO memberVo { get; set; }
        public DateTime? collectHopeDate { get; set; }
    }
}
