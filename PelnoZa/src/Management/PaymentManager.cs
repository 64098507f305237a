/*
 * Sends payment, point and order-settlement calls to the payment REST service through one lazily
 * created shared instance, and turns each reply into a value object or a success flag. Every
 * request method builds its request with RESTPaymentAPI and runs it on the client the base class
 * gives for RESTPaymentAPI.BASE. It copies the transport error into the static LastError and
 * treats a reply that could not be read into its JSON type as failure, after logging the raw body.
 * The two DoInsertPaymentInfo overloads build a PaymentVO from a member or an order plus the card
 * terminal result, and submit it in one TotalPaymentProcess call. The matching InsertPaymentInfo
 * overloads repeat that until it succeeds or the user declines a retry. The order path also
 * updates the passed order in place once the server accepts the payment.
 */
using System;
using PelnoZa.VO;
using PelnoZa.RESTful;
using RestSharp;
using System.Windows;
using PelnoZa.Log;

namespace PelnoZa.Management
{
    public class PaymentManager : RESTManager
    {
        private static ILogger logger = new Logger(typeof(OrderManager));

        private static PaymentManager paymentManager;
        /// <summary>
        /// Created on first read and then shared; the insert paths below call back through it.
        /// </summary>
        public static PaymentManager Instance
        {
            get
            {
                if (paymentManager == null)
                {
                    paymentManager = new PaymentManager();
                }
                return paymentManager;
            }
        }

        // 에러 메시지
        public static string LastError;

        /// <summary>
        /// Asks the server for the agency's totals for the current day. It returns the result
        /// object, or null when the body could not be read into CountInfoJson; in that case the raw
        /// content goes to the debug log.
        /// </summary>
        public CountInfoVO GetTodayTotalAmount(int agencyId)
        {
            RestRequest req = RESTPaymentAPI.GetTodayTotalAmount(agencyId);
            IRestResponse<CountInfoJson> resp = GetClient(RESTPaymentAPI.BASE).Execute<CountInfoJson>(req);

            // Every request overwrites LastError, so it reflects only the most recent call from
            // any method of this class. It holds RestSharp's transport error text, not the
            // server's own failure reason.
            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return null;
            }

            return resp.Data.result;
        }

        // 결제 요청 정보 추가
        public bool AddPaymentRequest(PaymentRequestVO payRequest)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.AddPaymentRequest(payRequest);
            // A reply that deserializes counts as stored only when its success flag is true.
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            // Data is null when the body is missing or does not parse as JsonData, for example
            // after a transport error. Here the raw content is logged at error level instead of
            // debug.
            if (resp.Data == null)
            {
                logger.Error(resp.Content);
                return false;
            }

            if (resp.Data.success == true)
            {
                return true;
            }

            return false;
        }

        // 결제 응답 정보 추가
        public bool AddPaymentResult(PaymentResultVO payResult)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.AddPaymentResult(payResult);
            // Same handling as AddPaymentRequest: false covers both an unreadable reply and a
            // refusal by the server.
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Error(resp.Content);
                return false;
            }

            return resp.Data.success;
        }

        // 결제 요청 정보 조회
        public PaymentRequestVO GetPaymentRequest(int agencyId, int sn)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.GetPaymentRequest(new PaymentRequestVO {psitnId = agencyId, orderSn = sn});
            // The lookup key is the agency id and order serial number, packed into a
            // PaymentRequestVO as psitnId and orderSn.
            IRestResponse<PaymentRequestJson> resp = GetClient(RESTPaymentAPI.BASE).Execute<PaymentRequestJson>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return null;
            }

            return resp.Data.result;
        }

        // 결제 응답 정보 조회
        public PaymentResultVO GetPaymentResult(int agencyId, int sn)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.GetPaymentResult(new PaymentRequestVO { psitnId = agencyId, orderSn = sn });
            // Uses the same key as GetPaymentRequest, also carried in a PaymentRequestVO.
            IRestResponse<PaymentResultJson> resp = GetClient(RESTPaymentAPI.BASE).Execute<PaymentResultJson>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return null;
            }

            return resp.Data.result;
        }

        // 사용자 포인트 내역 추가
        public bool AddUserPointLog(PointLogVO pointLog)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.AddUserPointLog(pointLog);
            // Only the reply's success flag is returned, and it is false for an unreadable reply
            // too.
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;
        }

        // 사용자 포인트 변경
        public bool UpdateUserPoint(int agencyId, string userId, int amount)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.UpdateUserPoint(agencyId, userId, amount);
            // Sends the agency, the user and the amount as given; the returned flag does not
            // separate a failed transport from a refusal by the server.
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;
        }

        /// <summary>
        /// 주문 결제 정보(거래가능금액) 변경
        /// </summary>
        /// <param name="orderSn"></param>
        /// <param name="purchaseType"></param>
        /// <param name="paidAmount"></param>
        /// <returns></returns>
        public bool UpdateOrderPaid(int? orderSn, string purchaseType, int paidAmount)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.UpdateOrderPaid(orderSn, purchaseType, paidAmount);
            // orderSn is nullable and is passed through to the request builder unchanged.
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;
        }

        public bool UpdateOrderPrePaid(int? orderSn, int paidAmount)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.UpdateOrderPrePaid(orderSn, paidAmount);
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;
        }

        /// <summary>
        /// 사용자 선불포인트 변경
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="userId"></param>
        /// <param name="payAmount"></param>
        /// <returns></returns>
        public bool UpdatePrePaid(int agencyId, string userId, int payAmount)
        {
            // Get response from a server
            RestRequest req = RESTPaymentAPI.UpdatePrePaid(agencyId, userId, payAmount);
            // Returns the server's success flag, or false when the reply could not be read.
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;
        }
        #region Transaction

        /// <summary>
        /// Private helpers that ask the server to start and finish a transaction. Each returns the
        /// server's success flag, or false on an unreadable reply.
        /// </summary>
        bool BeginTransaction()
        {
            RestRequest req = RESTPaymentAPI.BeginTransaction();
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;
        }

        bool EndTransaction()
        {
            RestRequest req = RESTPaymentAPI.EndTransaction();
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;
        }
        #endregion

        /// <summary>
        /// 결제 요청 및 응답 정보를 insert 전
        /// 선불 1, 후불 0, 없으면 null 보낸다.
        /// </summary>
        public bool TotalPaymentProcess(PaymentVO payment)
        {
            // Sends the whole PaymentVO in one request: payment request, result, optional order
            // and point log. The server therefore gets all parts of a payment together, and only
            // its success flag comes back.
            RestRequest req = RESTPaymentAPI.TotalPaymentProcess(payment);
            IRestResponse<JsonData> resp = GetClient(RESTPaymentAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return false;
            }

            return resp.Data.success;

        }
        #region 회원정보 등록 시 결제정보
        /// <summary>
        /// Shows a blocking Yes/No message box after each failed attempt, and loops until the
        /// insert succeeds or the user picks No. It returns nothing, so a caller cannot tell which
        /// way it ended.
        /// </summary>
        public void InsertPaymentInfo(MemberVO member, bool payType, int payAmount, bool isSuccess, CATPaymentResultVO vo)
        {
            bool isInserted = false;
            bool ignoreFailure = false;
            while (!isInserted && !ignoreFailure)
            {
                // Goes through Instance, which is this same object whenever this object was itself
                // obtained from Instance.
                isInserted = Instance.DoInsertPaymentInfo(member, payType, payAmount, isSuccess, vo);
                if (!isInserted)
                {
                    if (MessageBox.Show("결제정보를 등록하는 중 오류가 발생했습니다.\n재시도하시겠습니까?", "확인", MessageBoxButton.YesNo)
                        == MessageBoxResult.No)
                    {
                        ignoreFailure = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a payment for a member that is not tied to any order. The request and the result
        /// share agency, steId, userId and amount.
        /// </summary>
        public bool DoInsertPaymentInfo(MemberVO member, bool payType, int payAmount, bool isSuccess, CATPaymentResultVO vo)
        {
            PaymentVO payment = new PaymentVO();
            if (vo == null)
            {
                // A missing terminal result is replaced by a new empty one, so cardNo and
                // approveNo can still be read below.
                vo = new CATPaymentResultVO();
            }

            PaymentRequestVO payReq = new PaymentRequestVO();
            // The agency comes from the logged-in user's member info in UserManager, not from the
            // member being paid for.
            payReq.psitnId = UserManager.Instance.MemberInfo.agencyId;
            payReq.priceTotal = payAmount;
            payReq.userId = member.userId;
            // A null order serial marks that no order belongs to this payment.
            payReq.orderSn = null;
            // steId is the current tick count as a decimal string, and the result copies it so
            // both records match. setleId takes a second tick reading and can differ.
            payReq.steId = string.Format("{0}", DateTime.Now.Ticks);

            payment.req = payReq;



            PaymentResultVO payRes = new PaymentResultVO();
            payRes.cardNumber = vo.cardNo;
            payRes.approvalNumber = vo.approveNo;
            payRes.psitnId = payReq.psitnId;
            payRes.steId = payReq.steId;
            payRes.setleId = string.Format("{0}", DateTime.Now.Ticks);
            // A code of 00 marks a successful approval, and 01 marks anything else.
            payRes.resultCode = isSuccess ? "00" : "01";
            // Date and time come from separate DateTime.Now reads, as eight digits yyyyMMdd and
            // six digits HHmmss on a 24-hour clock.
            payRes.appDate = DateTime.Now.ToString("yyyyMMdd");
            payRes.appTIme = DateTime.Now.ToString("HHmmss");
            payRes.userId = payReq.userId;
            payRes.toPrice = payReq.priceTotal;
            string pay = "0";
            // payType true becomes method 1, and false becomes method 0.
            if (payType == true)
            {
                pay = "1";
            }
            else
            {
                pay = "0";
            }
            payRes.payMethod = pay;
            payRes.psitnErn = 0;
            payRes.psitnErnrt = 0;

            // This path always flags the payment as prepaid and prepaid-only, and leaves the
            // order, point log and usePoint unset.
            payment.isPrepaid = 1;
            payment.isOnlyPrepaid = 1;
            payment.res = payRes;

            payment.agencyId = UserManager.Instance.MemberInfo.agencyId;
            payment.payAmount = payAmount;
            payment.userId = member.userId;
            if (Instance.TotalPaymentProcess(payment) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 결제단말기 결제 처리
        // 결제단말기 결제 처리
        public void InsertPaymentInfo(OrderOrderDetailsVO order, int payAmount, int usePoint, bool isSuccess, CATPaymentResultVO vo, bool isPrepaid = false)
        {
            bool isInserted = false;
            bool ignoreFailure = false;
            while (!isInserted && !ignoreFailure)
            {
                // Same retry loop as the member overload. On each failure the user first sees the
                // error box raised inside DoInsertPaymentInfo, then the retry prompt.
                isInserted = Instance.DoInsertPaymentInfo(order, payAmount, usePoint, isSuccess, vo, isPrepaid);
                if (!isInserted)
                {
                    if (MessageBox.Show("결제정보를 등록하는 중 오류가 발생했습니다.\n재시도하시겠습니까?", "확인", MessageBoxButton.YesNo)
                        == MessageBoxResult.No)
                    {
                        ignoreFailure = true;
                    }
                }
            }
        }

        // 결제단말기 결제 처리
        public bool DoInsertPaymentInfo(OrderOrderDetailsVO order, int payAmount, int usePoint, bool isSuccess, CATPaymentResultVO vo, bool isPrepaid = false)
        {
            PaymentVO payment = new PaymentVO();
            if(vo == null)
            {
                vo = new CATPaymentResultVO();
            }

            // The order counts as a member order only when a member is attached whose isMem is
            // exactly "Y". A null member or any other value makes it a non-member order.
            if (order.member != null && order.member.isMem == "Y")
            {
                order.isNonMemOrder = "N";
            }
            else
            {
                order.isNonMemOrder = "Y";
            }

            // totalAmt includes the points used, while the request and result amounts carry only
            // payAmount. For example, payAmount 10000 and usePoint 2000 give totalAmt 12000 but
            // priceTotal 10000.
            int totalAmt = payAmount + usePoint;
            PaymentRequestVO payReq = new PaymentRequestVO();
            payReq.psitnId = UserManager.Instance.MemberInfo.agencyId;
            payReq.priceTotal = payAmount;
            payReq.userId = order.userId;
            payReq.orderSn = order.sn;
            payReq.steId = string.Format("{0}", DateTime.Now.Ticks);

            PaymentResultVO payRes = new PaymentResultVO();
            payRes.cardNumber = vo.cardNo;
            payRes.approvalNumber = vo.approveNo;
            payRes.psitnId = payReq.psitnId;
            payRes.steId = payReq.steId;
            payRes.setleId = string.Format("{0}", DateTime.Now.Ticks);
            payRes.resultCode = isSuccess ? "00" : "01";
            payRes.appDate = DateTime.Now.ToString("yyyyMMdd");
            payRes.appTIme = DateTime.Now.ToString("HHmmss");
            payRes.userId = payReq.userId;
            payRes.toPrice = payReq.priceTotal;
            string pay = "0";
            // Any purchaseType other than exactly "CASH", null included, maps to method 1. A true
            // isPrepaid then overrides either value with 2, so a card order paid from prepaid
            // balance is sent as 2.
            if (order.purchaseType == "CASH")
            {
                pay = "0";
            }
            else
            {
                pay = "1";
            }

            if(isPrepaid)
            {
                pay = "2";
            }

            payRes.payMethod = pay;
            payRes.psitnErn = 0;
            payRes.psitnErnrt = 0;


            // Only the user and agency are set here; the point amounts travel in usePoint and
            // addPoint on the PaymentVO.
            PointLogVO pointLog = new PointLogVO();
            pointLog.userId = payRes.userId;
            pointLog.agencyId = UserManager.Instance.MemberInfo.agencyId;

            payment.order = order;
            payment.req = payReq;
            payment.res = payRes;
            payment.userId = order.userId;
            payment.isPrepaid = isPrepaid ? 1 : 0;
            payment.isOnlyPrepaid = 0;
            payment.payAmount = payAmount;
            payment.agencyId = UserManager.Instance.MemberInfo.agencyId;
            payment.userId = order.userId;
            payment.usePoint = usePoint;
            // Points earned equal toPrice times saveRate percent, truncated toward zero. For
            // example, 10000 at a rate of 3 gives 300, and 999 at 3 gives 29 because 29.97 is cut
            // down.
            payment.addPoint = (int)((float)(payRes.toPrice ?? 0) * ((UserManager.Instance.MemberInfo.saveRate ?? 0)/100.0f));
            payment.pvo = pointLog;

            if (Instance.TotalPaymentProcess(payment) == true)
            {
                // The passed order changes only after the server reports success. With unpayTotamt
                // 15000 and totalAmt 12000, 3000 remains unpaid.
                order.orderYN = "Y";
                // The amount just settled is taken off what is still unpaid, so earlier payments
                // stay counted.
                order.unpayTotamt = order.unpayTotamt - totalAmt;
                return true;
            }
            else
            {
                // This box appears on every failed attempt. When the call comes from
                // InsertPaymentInfo, it shows before that method's retry prompt.
                MessageBox.Show("결제정보를 등록하지 못했습니다.", "오류");
                return false;
            }
        }
        #endregion
    }
}
