/*
 * MemberVO extended with the member's orders list, which is null until assigned.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class MemberOrdersVO : MemberVO
    {
        public List<OrderOrderDetailsVO> orders { get; set; }
    }
}
