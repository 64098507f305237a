/*
 * Wraps the user, member, agency, point and tag endpoints of a REST server behind one shared
 * UserManager instance. Each method asks RESTUserAPI to build a request and executes it with the
 * client that the RESTManager base returns for RESTUserAPI.BASE. RestSharp deserialises the body
 * into a typed JSON wrapper, and that wrapper's success flag or result becomes the return value.
 * Every call overwrites the static LastError with that response's ErrorMessage, so callers should
 * read it straight after the call they care about. A successful LoginCheck stores the agency
 * record in MemberInfo, and the first AddMember overload reads its agencyId from there, so that
 * overload needs a login first.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.Management
{
    /// <summary>
    /// Most shared state here (LastError, IsLoggedIn, the logger) is static and the same for every
    /// instance; only MemberInfo belongs to an instance, which is why the login result is only
    /// visible to code that goes through Instance.
    /// </summary>
    public class UserManager : RESTManager
    {
        /// <summary>
        /// Used only at Debug level, to record the raw response body when it could not be
        /// deserialised into the expected wrapper type.
        /// </summary>
        private static PelnoZa.Log.ILogger logger = new PelnoZa.Log.Logger(typeof(UserManager));

        /// <summary>
        /// Replaced, not appended, by every call in this class, so a later successful call can
        /// overwrite an earlier failure message. It carries RestSharp's transport-level error only;
        /// a reply whose body says success false does not by itself put anything here.
        /// </summary>
        public static string LastError;
        private static UserManager userManager;
        /// <summary>
        /// Only a successful LoginCheck sets this, and nothing in this class sets it back to false,
        /// so a later failed login leaves it true.
        /// </summary>
        public static bool IsLoggedIn = false;
        /// <summary>
        /// Null until a LoginCheck succeeds; after that it holds the agency record from that reply,
        /// including the agencyId that the first AddMember overload sends.
        /// </summary>
        public AgencyMemberVO MemberInfo { get; set; }


        /// <summary>
        /// Created on the first read and returned unchanged on every later read, so MemberInfo set
        /// through one caller is seen by all callers that use Instance.
        /// </summary>
        public static UserManager Instance
        {
            get
            {
                if (userManager == null)
                {
                    userManager = new UserManager();
                }
                return userManager;
            }
        } 
        /// <summary>
        /// Returns true only when the body deserialises, success is set and result is non-null;
        /// only then do MemberInfo and IsLoggedIn change. For example, a reply with success true
        /// but no result returns false and leaves the previous login state as it was.
        /// </summary>
        public bool LoginCheck(string id, string pwd)
        {

            var request = RESTUserAPI.LoginCheck(id, pwd);

            var response = GetClient(RESTUserAPI.BASE).Execute<AgencyMemberJson>(request);
            LastError = response.ErrorMessage;
            

            // Data is null when there was no body or it could not be mapped to AgencyMemberJson;
            // the raw content is logged so the server's actual reply can still be inspected.
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }
            if (response.Data.success)
            {
                if (response.Data.result != null)
                {
                    MemberInfo = response.Data.result;
                    IsLoggedIn = true;
                    return true;
                }
                 
            } 

            return false;
        }
        /// <summary>
        /// Returns the server's string result only when success is set. A missing body and a
        /// success false reply both give null, so null alone does not say which happened; LastError
        /// may help tell them apart.
        /// </summary>
        internal string FindAgencyPassword(string agencyId, string cNumber, string phoneNumber)
        {
            var request = RESTUserAPI.FindAgencyPassword(agencyId, cNumber, phoneNumber);

            var response = GetClient(RESTUserAPI.BASE).Execute<StringResultJsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            if (response.Data.success)
            {
                return response.Data.result;
            }
            else
                return null;
        }

        /// <summary>
        /// Dashes are removed from userId before sending, so "12-34" goes out as "1234"; a null
        /// userId throws at that Replace before anything is sent. The agency id is read from
        /// Instance.MemberInfo, which is null until LoginCheck has succeeded, so calling this
        /// earlier throws instead of returning false.
        /// </summary>
        public bool AddMember(string userId, string password, string userNm, string emailAdres,
            string tlphonNo, string moblphonNo, string zip, string adres, string adresDetail)
        {

            var request = RESTUserAPI.AddMember(new MemberVO()
            {
                userId = userId.Replace("-",""),
                password = password,
                userNm = userNm,
                emailAdres = emailAdres,
                tlphonNo = tlphonNo,
                moblphonNo = moblphonNo,
                zip = zip,
                adres = adres,
                adresDetail = adresDetail,
            }, Instance.MemberInfo.agencyId);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }



        /// <summary>
        /// The dashes are stripped from the caller's object in place. The JSON body is serialised
        /// when the request is executed, so the server gets the userId without them.
        /// </summary>
        public bool AddMember(MemberVO member,int agencyId)
        {
            // A null member.userId throws at the Replace below, after the request has been built
            // but before it is executed.
            var request = RESTUserAPI.AddMember(member,agencyId);
            member.userId = member.userId.Replace("-", "");

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// Only the success flag of the reply is returned; nothing else from the body is passed
        /// back to the caller.
        /// </summary>
        public bool SelectPointInfo(int agencyId, string userId)
        {
            var request = RESTUserAPI.selectPointInfo(agencyId, userId);
            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// The whole list goes out in one request, so the single success flag covers all listed
        /// members together rather than reporting each one.
        /// </summary>
        public bool UpdateMemberGrades(int grade, string agencyUserId, List<MemberVO> members)
        {
            var request = RESTUserAPI.UpdateMemberGrades(grade, agencyUserId, members);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }
        /// <summary>
        /// Like UpdateMemberGrades, one request carries every member in the list and one success
        /// flag comes back for the lot.
        /// </summary>
        public bool DeleteMembers(string agencyUserId, List<MemberVO> members)
        {
            var request = RESTUserAPI.DeleteMembers(agencyUserId, members);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// The request gets an AgencyMemberVO with only userId and the three account fields set;
        /// every other property of that record stays at its default.
        /// </summary>
        public bool UpdateAgencyMemberBank(string userId, string acnutNm, string acnutNo, string acnutDpstr)
        {


            var request = RESTUserAPI.UpdateAgencyBacnkInfo(new AgencyMemberVO()
            {
                userId = userId,
                acnutNm = acnutNm,
                acnutNo = acnutNo,
                acnutDpstr = acnutDpstr
            });

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// The caller's record is sent as given; this method adds no fields and checks none of
        /// them.
        /// </summary>
        public bool UpdateAgencyAmountSetting(AgencyMemberVO vo)
        {


            var request = RESTUserAPI.UpdateAgencyAmountSetting(vo);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }
        /// <summary>
        /// Only userId and useAt are set on the MemberVO sent; useAt is forwarded as a string
        /// without any check of its value here.
        /// </summary>
        public bool UpdateMemberStatus(string userId, string useAt)
        {


            var request = RESTUserAPI.UpdateMemberStatus(new MemberVO()
            {
                userId = userId,
                useAt = useAt,
            });

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }


        /// <summary>
        /// Same shape as UpdateMemberStatus but builds an AgencyMemberVO and uses the agency member
        /// status request, so it targets agency accounts rather than ordinary members.
        /// </summary>
        public bool UpdateAgencyMemberStatus(string userId, string useAt)
        {


            var request = RESTUserAPI.UpdateAgencyMemberStatus(new AgencyMemberVO()
            {
                userId = userId,
                useAt = useAt,
            });

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// The three coordinate values stay strings and are passed through unparsed, so any format
        /// check happens on the server side if at all.
        /// </summary>
        public bool UpdateAgencyMemberArea(string userId, string xdnts, string ydnts, string zdnts)
        {


            var request = RESTUserAPI.UpdateAgencyMemberArea(new AgencyMemberVO()
            {
                userId = userId,
                xdnts = xdnts,
                ydnts = ydnts,
                zdnts = zdnts,
            });

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }


        public bool UpdateMember(MemberVO member)
        {
            var request = RESTUserAPI.UpdateMember(member);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }
        /// <summary>
        /// The four FileInfo values are handed unchanged to the request builder, together with a
        /// record that carries only userId and lastUpdusrId.
        /// </summary>
        public bool UpdateAgencyMemberPhoto(string userId, string lastUpdusrId,
            FileInfo atchPhoto1, FileInfo atchPhoto2, FileInfo atchPhoto3, FileInfo atchPhoto4)
        {
            var request = RESTUserAPI.UpdateAgencyMemberPhoto(new AgencyMemberVO()
            {
                userId = userId,
                lastUpdusrId = lastUpdusrId
            }, atchPhoto1,atchPhoto2,atchPhoto3,atchPhoto4);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }
        /// <summary>
        /// Sends the caller's full AgencyMemberVO; unlike the narrower agency updates above,
        /// nothing is copied into a fresh record first.
        /// </summary>
        public bool UpdateAgencyMember(AgencyMemberVO agency)
        {
            var request = RESTUserAPI.UpdateAgencyMember(agency);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }


        /// <summary>
        /// Unlike most methods here, a body that cannot be deserialised returns false without
        /// logging the raw content.
        /// </summary>
        public bool DeleteMember(string userId, string lastUpdusrId)
        {
            var request = RESTUserAPI.DeleteMember(new MemberVO()
            {
                userId = userId,
                lastUpdusrId = lastUpdusrId,
            });

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                return false;
            }

            return response.Data.success;
        }


        /// <summary>
        /// Mirrors DeleteMember for agency accounts, but logs the raw content when the body cannot
        /// be deserialised.
        /// </summary>
        public bool DeleteAgencyMember(string userId, string lastUpdusrId)
        {
            var request = RESTUserAPI.DeleteAgencyMember(new AgencyMemberVO()
            {
                userId = userId,
                lastUpdusrId = lastUpdusrId,
            });

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;


        }


        /// <summary>
        /// Returns result without looking at the success flag, so a success false reply yields
        /// whatever result it carries, possibly null. This does not update MemberInfo, even when
        /// userId is that of the logged-in agency.
        /// </summary>
        public AgencyMemberVO GetAgencyInfo(string userId)
        {
            var request = RESTUserAPI.GetAgencyInfo(userId);

            var response = GetClient(RESTUserAPI.BASE).Execute<AgencyMemberJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;

        }

        /// <summary>
        /// Like GetAgencyInfo, the success flag is not checked, so null can mean either an
        /// unreadable body or a reply without a result.
        /// </summary>
        public MemberVO GetMemberInfo(string userId)
        {
            var request = RESTUserAPI.GetMemberInfo(userId);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;

        }


        /// <summary>
        /// oneMonth is forwarded unchanged to the request builder. A null return means the body
        /// could not be read and is not logged; a readable reply with no members may still give an
        /// empty or null list, depending on the body.
        /// </summary>
        public List<MemberVO> SearchAgencyMembers(int agencyId, bool oneMonth)
        {
            var request = RESTUserAPI.SearchAgencyMembers(agencyId, oneMonth);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;

        }

        /// <summary>
        /// Returns the lighter MemberSimpleVO rows. The keyword, tag-number and receipt-number
        /// searches differ only in which request builder they call and share the same result
        /// handling.
        /// </summary>
        public List<MemberSimpleVO> SearchAgencyMembersByKeyword(int agencyId,string userId, string searchKeyword)
        {
            var request = RESTUserAPI.SearchAgencyMembersByKeyword(agencyId, userId, searchKeyword);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberSimpleListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;

        }
        /// <summary>
        /// The tag is sent as a string exactly as given.
        /// </summary>
        public List<MemberSimpleVO> SearchAgencyMembersByTagNo(int agencyId, string userId, string tag)
        {
            var request = RESTUserAPI.SearchAgencyMembersByTagNo(agencyId, userId, tag);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberSimpleListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;

        }
        /// <summary>
        /// The receipt number is sent as a string exactly as given, with no conversion here.
        /// </summary>
        public List<MemberSimpleVO> SearchAgencyMembersByReceiptNo(int agencyId, string userId, string receiptNo)
        {
            var request = RESTUserAPI.SearchAgencyMembersByReceiptNo(agencyId, userId, receiptNo);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberSimpleListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;

        }
        /// <summary>
        /// Unlike the other member searches, no agency id or user id is sent; only the keyword goes
        /// into the request.
        /// </summary>
        public List<MemberVO> GetAllMembersAtAll(string searchKeyword)
        {
            var request = RESTUserAPI.GetAllMembersAtAll(searchKeyword);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;

        }



        /// <summary>
        /// isMember is forwarded as given; the same MemberVO result type comes back either way, and
        /// the success flag is not checked.
        /// </summary>
        public MemberVO GetMemberInfoOne(string userID, int agencyID, bool isMember)
        {
            var request = RESTUserAPI.GetMemberInfoOne(userID, agencyID, isMember);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;

        }
        /// <summary>
        /// The body is deserialised as MemberListJson, but only its success flag is read and any
        /// list it carries is dropped.
        /// </summary>
        public bool UpdagteMemberHabitue(int agencyId,string userId, string habitueYn)
        {
            var request = RESTUserAPI.UpdagteMemberHabitue(agencyId, userId, habitueYn);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberListJson>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;

        }


        /// <summary>
        /// Same handling as the habitue update: the reply is read as MemberListJson and only
        /// success is returned. pushYn is passed through unchecked.
        /// </summary>
        public bool UpdagteMemberPushYN(string agencyUserId, string userId, string pushYn)
        {
            var request = RESTUserAPI.UpdagteMemberPushYN(agencyUserId, userId, pushYn);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberListJson>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;

        }

        /// <summary>
        /// Same pattern again for the SMS setting, with smsYn forwarded unchecked and only success
        /// returned.
        /// </summary>
        public bool UpdagteMemberSMSYN(string agencyUserId, string userId, string smsYn)
        {
            var request = RESTUserAPI.UpdagteMemberSMSYN(agencyUserId, userId, smsYn);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberListJson>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;

        }
        /// <summary>
        /// Returns result without checking success; null comes back when the body cannot be read,
        /// and that case is not logged.
        /// </summary>
        public AgencyTagVO GetAgencyTag(int agencyId)
        {
            var request = RESTUserAPI.GetAgencyTag(agencyId);

            var response = GetClient(RESTUserAPI.BASE).Execute<AgencyTagJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;
        }
        /// <summary>
        /// Uses the SetAgencyTag request; only success is returned to the caller.
        /// </summary>
        public bool UpdateAgencyTag(AgencyTagVO tagInfo)
        {
            var request = RESTUserAPI.SetAgencyTag(tagInfo);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }
        /// <summary>
        /// Differs from UpdateAgencyTag only in using the SetAgencyCurrentTag request; the same
        /// AgencyTagVO type is sent.
        /// </summary>
        public bool UpdateAgencyCurrentTag(AgencyTagVO tagInfo)
        {
            var request = RESTUserAPI.SetAgencyCurrentTag(tagInfo);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// insertPoint, AddUserPointLog and UpdateUserPoint are separate requests and none calls
        /// another. A caller that needs both a balance change and a log entry must make each call
        /// and decide what to do if one fails after the other succeeded.
        /// </summary>
        public bool insertPoint(PointVO point)
        {
            var request = RESTUserAPI.insertPoint(point);
            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public bool AddUserPointLog(PointLogVO pointLog)
        {
            var request = RESTUserAPI.AddUserPointLog(pointLog);
            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }
       

        /// <summary>
        /// amount is sent as an int exactly as given; this method does not check its sign.
        /// </summary>
        public bool UpdateUserPoint(int agencyId, string userId, int amount)
        {
            var request = RESTUserAPI.UpdateUserPoint(agencyId, userId, amount);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// orderSn may be null and is forwarded as such. The result list is returned without
        /// checking success, and an unreadable body gives null without logging.
        /// </summary>
        public List<PointLogVO> GetOrderPoints(int agencyId, int? orderSn)
        {
            var request = RESTUserAPI.GetOrderPoints(agencyId,orderSn);
            var response = GetClient(RESTUserAPI.BASE).Execute<PointLogVOListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;


        }

        /// <summary>
        /// Only the success flag comes back; the CollectCallVO is sent as the caller built it.
        /// </summary>
        public bool AddCollectCall(CollectCallVO collectCall)
        {
            var request = RESTUserAPI.AddCollectCall(collectCall);
            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }


        /// <summary>
        /// Returns -1 only when the body cannot be deserialised. Otherwise result is returned
        /// without checking success, so -1 is the one value this method itself reserves for
        /// failure.
        /// </summary>
        public int GetNextRceiptNo(int agencyId)
        {
            var request = RESTUserAPI.GetNextRceiptNo(agencyId);
            var response = GetClient(RESTUserAPI.BASE).Execute<IntResultJsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return -1;
            }

            return response.Data.result;
        }

        /// <summary>
        /// Reads userId and agencyUserMemo from the view model's Member, so both the view model and
        /// its Member must be non-null. The memo is taken as it is at the moment of the call.
        /// </summary>
        public bool SaveMemberMemo(int agencyId, View.ViewModel.MemberViewModel member)
        {
            var request = RESTUserAPI.SetMemberMemo(agencyId, member.Member.userId, member.Member.agencyUserMemo);

            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        /// <summary>
        /// Uses the MemberBackUp request for the given list. An unreadable body returns false
        /// without logging the raw content.
        /// </summary>
        public bool DeleteMemberBackup(List<MemberBackupVO> vos)
        {
            var request = RESTUserAPI.MemberBackUp(vos);
            var response = GetClient(RESTUserAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;


            if (response.Data == null)
            {
                return false;
            }

            return response.Data.success;
        }


        /// <summary>
        /// Returns result without checking success; a null return may mean an unreadable body,
        /// which is not logged here.
        /// </summary>
        public List<MemberBackupVO> MemberInPointPrePaid(string userId)
        {
            var request = RESTUserAPI.GetMemberInPointPrePaid(userId);

            var response = GetClient(RESTUserAPI.BASE).Execute<MemberBackupListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                return null;
            }

            return response.Data.result;
        }

    }
}
