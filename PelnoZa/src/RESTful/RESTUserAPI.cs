/*
 * Builds, without sending, the RestSharp requests for user, member, agency, tag and point
 * endpoints. Each static method returns a new RestRequest with a relative resource path and an
 * HTTP method. Ids go into the path via String.Format, single fields go in as form parameters, and
 * whole objects or lists go in as JSON bodies. The agency photo request is multipart, with up to
 * four files. Most requests set the "yyyy-MM-dd HH:mm:ss" pattern for parsing response dates;
 * UpdateAgencyMember, UpdateAgencyAmountSetting and selectPointInfo set an ISO pattern with a "T"
 * and an offset instead, and AddMember and UpdateMember set none. The methods share no state
 * beyond the BASE string.
 */
using RestSharp;
using System;
using System.IO;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
	public class RESTUserAPI
	{
		/// <summary>
		/// 사용자
		/// </summary>
		public static readonly string BASE = RESTUrls.REST_URL_BASE + "user";

        public static RestRequest LoginCheck(string id, string password)
        {
            // The credentials are posted as form fields named userId and password. This method
            // only builds the request; reading the response is up to the caller.
            RestRequest request = new RestRequest("login", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("userId", id);
            request.AddParameter("password", password);
            return request;
        }

		/// <summary>
		/// 수거배달고객
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest AddMember(MemberVO member, int agencyId)
		{
            // No DateFormat is set, so any dates in the response are parsed with the
            // deserializer's default handling rather than the fixed pattern used elsewhere.
            RestRequest request = new RestRequest(String.Format("member/add/agency/{0}", agencyId), Method.POST);
            request.AddJsonBody(member);
            return request;
		}

		/// <summary>
		/// 계약지사
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest AddAgencyMember(AgencyMemberVO member)
		{
			RestRequest request = new RestRequest("agency/add", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            // The whole agency object is serialized as the JSON body.
            request.AddJsonBody(member);
            return request;
		}

		public static RestRequest FindAgencyPassword(string agencyId, string cNumber, string phoneNumber)
		{
			RestRequest request = new RestRequest("agency/findpassword", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// The parameter names differ from the server's field names: agencyId is sent as
			// "agencyUserId" and cNumber as "bizrno".
			request.AddParameter("agencyUserId", agencyId);
			request.AddParameter("bizrno", cNumber);
			request.AddParameter("phoneNumber", phoneNumber);
            return request;
		}

		public static RestRequest UpdateAgencyBacnkInfo(AgencyMemberVO agency)
		{
			RestRequest request = new RestRequest("agency/bank/update", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Only the user id and the three account fields are sent, as form fields; other
			// members of the agency object are left out.
			request.AddParameter("userId", agency.userId);
			request.AddParameter("acnutNm", agency.acnutNm);
			request.AddParameter("acnutNo", agency.acnutNo);
			request.AddParameter("acnutDpstr", agency.acnutDpstr);
			return request;
		}

		/// <summary>
		/// 일반고객 계정사용여부 수정
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest UpdateMemberStatus(MemberVO member)
		{
			RestRequest request = new RestRequest("member/status/update", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Only userId and useAt are posted, so other fields of the member are not changed
			// through this request.
			request.AddParameter("userId", member.userId);
			request.AddParameter("useAt", member.useAt);
			return request;
		}

		/// <summary>
		/// 계약지사 계정사용여부 수정
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest UpdateAgencyMemberStatus(AgencyMemberVO member)
		{
			RestRequest request = new RestRequest("agency/status/update", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Same two fields as the member status update, posted to the agency resource.
			request.AddParameter("userId", member.userId);
			request.AddParameter("useAt", member.useAt);
			return request;
		}

		/// <summary>
		/// 고객등급 변경
		/// </summary>
		/// <param name="grade"></param>
		/// <param name="members"></param>
		/// <returns></returns>
		public static RestRequest UpdateMemberGrades(int grade, string agencyUserId, System.Collections.Generic.List<MemberVO> members)
		{
            // The grade and the agency user go in the path, so grade 2 with agency user "a1" gives
            // "member/update/grade/2/agency/a1". The members are sent as a JSON array.
            RestRequest request = new RestRequest(String.Format("member/update/grade/{0}/agency/{1}", grade, agencyUserId), Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddJsonBody(members);
			return request;
		}

        public static RestRequest DeleteMembers(string agencyUserId, System.Collections.Generic.List<MemberVO> members)
		{
			// A DELETE that carries its member list as a JSON body, with the acting agency user in
			// the path.
			RestRequest request = new RestRequest(String.Format("member/delete/agency/{0}", agencyUserId), Method.DELETE);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddJsonBody(members);
			return request;
		}

		/// <summary>
		/// 지사 운영시간 변경
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest UpdateAgencyMemberWorkTime(AgencyMemberVO member)
		{
			RestRequest request = new RestRequest("agency/worktime/update", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Posts the ten operating-hour and minimum-amount fields as separate form fields. Each
			// value is converted to text by RestSharp.
			request.AddParameter("userId", member.userId);
			request.AddParameter("operBeginTime", member.operBeginTime);
			request.AddParameter("operEndTime", member.operEndTime);
			request.AddParameter("weekBeginTime", member.weekBeginTime);
			request.AddParameter("weekEndTime", member.weekEndTime);
			request.AddParameter("operDay", member.operDay);
			request.AddParameter("operHldy", member.operHldy);
			request.AddParameter("operVcatn", member.operVcatn);
			request.AddParameter("operPrd", member.operPrd);
			request.AddParameter("minAmt", member.minAmt);

			return request;
		}

		/// <summary>
		/// 지사 담당 행정 구역 변경
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest UpdateAgencyMemberArea(AgencyMemberVO member)
		{
			RestRequest request = new RestRequest("agency/area/update", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// The three area fields are sent as separate form fields, along with userId.
			request.AddParameter("userId", member.userId);
			request.AddParameter("xdnts", member.xdnts);
			request.AddParameter("ydnts", member.ydnts);
			request.AddParameter("zdnts", member.zdnts);

			return request;
		}

		/// <summary>
		/// 수거배달고객
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest UpdateMember(MemberVO member)
		{
            // Sends the full member as JSON. No DateFormat is set, as in AddMember.
            RestRequest request = new RestRequest("member/set", Method.POST);
			request.AddJsonBody(member);
			return request;
		}

		/// <summary>
		/// 고객 주소지 변경
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public static RestRequest UpdateMemberAddress(MemberVO member)
		{
			RestRequest request = new RestRequest("member/address/set", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Only the address fields and the updater id are posted; the rest of the member object
			// is not sent.
			request.AddParameter("userId", member.userId);
			request.AddParameter("zip", member.zip);
			request.AddParameter("adres", member.adres);
			request.AddParameter("adresDetail", member.adresDetail);
			request.AddParameter("lastUpdusrId", member.lastUpdusrId);
			return request;
		}

		public static RestRequest UpdateAgencyMemberPhoto(AgencyMemberVO member, FileInfo atchPhoto1, FileInfo atchPhoto2, FileInfo atchPhoto3, FileInfo atchPhoto4)
		{
            RestRequest request = new RestRequest("agency/photo/set", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// The file parameters added below make RestSharp build a multipart body, and the
			// userId and lastUpdusrId fields travel as parts of it.
			request.AddHeader("Content-Type", "multipart/form-data");
            request.AddParameter("userId", member.userId);
			request.AddParameter("lastUpdusrId", member.lastUpdusrId);

            // Each photo is optional: a null FileInfo is skipped, so between zero and four files
            // are attached, each under its own part name.
            if (atchPhoto1 != null)
			{
                // The file is added by its full path, so it must exist at that path on the machine
                // sending the request.
                request.AddFile("atchPhoto1", atchPhoto1.FullName);
			}
            if (atchPhoto2 != null)
			{
                request.AddFile("atchPhoto2", atchPhoto2.FullName);
			}
            if (atchPhoto3 != null)
			{
                request.AddFile("atchPhoto3", atchPhoto3.FullName);
			}
            if (atchPhoto4 != null)
			{
                request.AddFile("atchPhoto4", atchPhoto4.FullName);
			}
            return request;
		}

		public static RestRequest UpdateAgencyMember(AgencyMemberVO agency)
		{
            RestRequest request = new RestRequest("agency/update", Method.POST);
            // This pattern uses "HH", a 24-hour clock, with an ISO "T" and offset; 13:43 is
            // written as "13:43". It differs from the pattern used by most calls.
            request.DateFormat = "yyyy-MM-dd'T'HH:mm:ss%K";
            request.AddJsonBody(agency);
			return request;
		}

		/// <summary>
		/// amount setting
		/// </summary>
		/// <param name="agency"></param>
		/// <returns></returns>
        //2015-11-06 T13:43:13+0900			
		public static RestRequest UpdateAgencyAmountSetting(AgencyMemberVO agency)
		{
			RestRequest request = new RestRequest("agency/setting/amount", Method.POST);
			// Same 24-hour ISO pattern as UpdateAgencyMember; dates in the amount settings use it.
			request.DateFormat = "yyyy-MM-dd'T'HH:mm:ss%K";
			// The agency object is sent whole as JSON; only the resource differs from
			// UpdateAgencyMember.
			request.AddJsonBody(agency);
			return request;
		}


		public static RestRequest selectPointInfo(int agencyId, string userId)
		{
			RestRequest request = new RestRequest(String.Format("agency/{0}/member/{1}/point", agencyId, userId), Method.GET);
			// A GET with no body, so this pattern applies only to dates parsed from the response,
			// which here use the "T" and offset form.
			request.DateFormat = "yyyy-MM-dd'T'HH:mm:ss%K";
			return request;
		}

		public static RestRequest DeleteMember(MemberVO member)
		{
			// The member to delete is named by form parameters, not by a path segment.
			RestRequest request = new RestRequest("member", Method.DELETE);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("userId", member.userId);
			request.AddParameter("lastUpdusrId", member.lastUpdusrId);
			return request;
		}

		public static RestRequest DeleteAgencyMember(AgencyMemberVO member)
		{
			// Same two parameters as DeleteMember, sent to the "agency" resource.
			RestRequest request = new RestRequest("agency", Method.DELETE);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("userId", member.userId);
			request.AddParameter("lastUpdusrId", member.lastUpdusrId);
			return request;
		}

        public static RestRequest GetAgencyInfo(string userId)
        {
            // userId is inserted into the path without escaping, so it must be a single path
            // segment.
            RestRequest request = new RestRequest(String.Format("agency/{0}", userId), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
        }

        public static RestRequest GetMemberInfo(string userId)
        {
            // Same shape as GetAgencyInfo, under "member/".
            RestRequest request = new RestRequest(String.Format("member/{0}", userId), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
        }

		public static RestRequest SearchAgencyMembers(int agencyId, bool oneMonth)
		{
			string url = "agency/members";
			// oneMonth only switches the resource: true gives "agency/members/onemonth" and false
			// gives "agency/members". The form fields are the same either way.
			if (oneMonth)
			{
				url = url + "/onemonth";
			}
            RestRequest request = new RestRequest(url, Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("agencyId", agencyId);
			return request;
		}

        public static RestRequest SearchAgencyMembersByKeyword(int agencyId, string userId, string searchKeyword)
        {
            // agencyId and userId are path segments; only the keyword is posted as a form field.
            RestRequest request = new RestRequest(String.Format("agency/{0}/{1}/member/keyword", agencyId, userId), Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("searchKeyword", searchKeyword);
            return request;
        }

		public static RestRequest SearchAgencyMembersByTagNo(int agencyId, string userId, string tag)
		{
            // The tag is a path segment, so agencyId 1, userId "u" and tag "T9" give
            // "agency/1/u/member/tag/T9".
            RestRequest request = new RestRequest(String.Format("agency/{0}/{1}/member/tag/{2}", agencyId, userId, tag), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            return request;
		}

		public static RestRequest SearchAgencyMembersByReceiptNo(int agencyId, string userId, string rec)
		{
            // Same layout as the tag search, with "receipt" in place of "tag".
            RestRequest request = new RestRequest(String.Format("agency/{0}/{1}/member/receipt/{2}", agencyId, userId, rec), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
		}

		public static RestRequest GetAllMembersAtAll(string searchKeyword)
		{
			// Posts only the keyword, with no agency id, so the search is not limited to one
			// agency by this request.
			RestRequest request = new RestRequest("members", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("searchKeyword", searchKeyword);
			return request;
		}

		public static RestRequest GetMemberInfoOne(string userId, int agencyId, bool isMember)
		{
			// isMember picks the resource: true gives "agency/3/member/u1" and false gives
			// "agency/3/unregist_member/u1" for agencyId 3 and userId "u1".
			RestRequest request = new RestRequest(isMember ? String.Format("agency/{0}/member/{1}", agencyId, userId) : String.Format("agency/{0}/unregist_member/{1}", agencyId, userId), Method.GET);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";

			return request;
		}

		public static RestRequest UpdagteMemberHabitue(int agencyId, string userId, string habitueYn)
		{
			RestRequest request = new RestRequest("agency/member/habitue", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("agencyId", agencyId);
			request.AddParameter("userId", userId);
			// The flag is passed as the caller's string and is not checked or converted here.
			request.AddParameter("habitueYn", habitueYn);
			return request;
		}

		public static RestRequest UpdagteMemberPushYN(string agencyUserId, string userId, string pushYn)
		{
			RestRequest request = new RestRequest("agency/member/push", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// This request names the agency by agencyUserId, whereas the habitue request uses the
			// numeric agencyId.
			request.AddParameter("agencyUserId", agencyUserId);
			request.AddParameter("userId", userId);
			request.AddParameter("pushYn", pushYn);
			return request;
		}

		public static RestRequest UpdagteMemberSMSYN(string agencyUserId, string userId, string smsYn)
		{
			RestRequest request = new RestRequest("agency/member/sms", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Same three-field shape as the push request, with smsYn as the flag.
			request.AddParameter("agencyUserId", agencyUserId);
			request.AddParameter("userId", userId);
			request.AddParameter("smsYn", smsYn);
			return request;
		}

		public static RestRequest GetAgencyTag(int agencyId)
		{
            RestRequest request = new RestRequest(String.Format("agency/{0}/tag", agencyId), Method.GET);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			return request;
		}

		public static RestRequest SetAgencyTag(AgencyTagVO agencyTag)
		{
            // The agency id from the tag object goes in the path; only the start and end tag ids
            // are posted.
            RestRequest request = new RestRequest(String.Format("agency/{0}/tag", agencyTag.agencyId), Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";

			request.AddParameter("startTagId", agencyTag.startTagId);
			request.AddParameter("endTagId", agencyTag.endTagId);

			return request;
		}

		public static RestRequest SetAgencyCurrentTag(AgencyTagVO agencyTag)
		{
            // Posts only currTagId to the ".../tag/curr" resource of the tag object's agency.
            RestRequest request = new RestRequest(String.Format("agency/{0}/tag/curr", agencyTag.agencyId), Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";

			request.AddParameter("currTagId", agencyTag.currTagId);

			return request;
		}


		public static RestRequest AddUserPointLog(PointLogVO pointLog)
		{
			RestRequest request = new RestRequest("agency/user/point/log", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Sends the point log object whole as the JSON body.
			request.AddJsonBody(pointLog);
			return request;
		}

		public static RestRequest insertPoint(PointVO point)
		{
			// Unlike the other point resources, this path has no "agency/" prefix.
			RestRequest request = new RestRequest("insert/point", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddJsonBody(point);
			return request;
		}

		public static RestRequest UpdateUserPoint(int agencyId, string userId, int amount)
		{
			RestRequest request = new RestRequest("agency/user/point/update", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("agencyId", agencyId);
			request.AddParameter("userId", userId);
			// amount is an int form field, sent as its decimal text; its sign is passed on
			// unchanged.
			request.AddParameter("amount", amount);
			return request;
		}

        public static RestRequest GetOrderPoints(int agencyId, int? orderSn)
        {
            // A null orderSn gives an empty last segment, as in "agency/1/user/point/order/".
            RestRequest request = new RestRequest(String.Format("agency/{0}/user/point/order/{1}", agencyId, orderSn), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            return request;
        }


		/**
         * 수거콜 생성
         */
		public static RestRequest AddCollectCall(CollectCallVO collectCall)
		{
			RestRequest request = new RestRequest("agency/user/collectcall", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// Sends the collect-call object whole as JSON.
			request.AddJsonBody(collectCall);
			return request;
		}

		/**
         * 다음 접수번호 조회
         */
		public static RestRequest GetNextRceiptNo(int agencyId)
		{
            // A GET with only the agency id in the path.
            RestRequest request = new RestRequest(String.Format("agency/{0}/receiptno", agencyId), Method.GET);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            return request;
		}

		public static RestRequest SetMemberMemo(int agencyId, string userId, string memo)
		{
            RestRequest request = new RestRequest(String.Format("agency/{0}/user/{1}/memo", agencyId, userId), Method.POST);
            // The memo goes as a form field while agencyId and userId go in the path; setting
            // DateFormat after the parameter makes no difference.
            request.AddParameter("memo", memo);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            return request;
		}

		public static RestRequest MemberBackUp(System.Collections.Generic.List<MemberBackupVO> vos)
		{
			RestRequest request = new RestRequest("member/backup/delete", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			// The backup list is sent as one JSON array.
			request.AddJsonBody(vos);
			return request;
		}


		public static RestRequest GetMemberInPointPrePaid(string userId)
		{
            // Addressed by userId alone under "member/", with no agency in the path.
            RestRequest request = new RestRequest(String.Format("member/{0}/point", userId), Method.GET);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			return request;
		}
	}
}
