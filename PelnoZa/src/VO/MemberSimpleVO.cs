/*
 * Observable short member record. userId and userNm accept any value. phoneNo1, phoneNo2,
 * phoneNo3, extraInfo and isMember ignore a null assignment, keeping their previous value and
 * raising no PropertyChanged. Every accepted assignment raises PropertyChanged, even when the
 * value is unchanged.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
    public class MemberSimpleVO : ObservableObject
    {
        #region 속성 정의
        
        /// <summary>
        /// userId and userNm store null like any other value and still notify.
        /// </summary>
        private string oUserId;
        public string userId
        {
            get { return oUserId; }
            set
            {
                oUserId = value; RaisePropertyChanged(() => this.userId);
            }
        }

        private string oUserNm;
        public string userNm
        {
            get { return oUserNm; }
            set
            {
                oUserNm = value; RaisePropertyChanged(() => this.userNm);
            }
        }

        private string bPhoneNo1;
        public string phoneNo1
        {
            get
            {
                return bPhoneNo1;
            }
            set
            {
                // A null is dropped here. After phoneNo1 = "x" and then phoneNo1 = null, phoneNo1
                // still reads "x" and no event fires. An empty string is stored normally.
                if (value == null)
                    return;

                bPhoneNo1 = value; RaisePropertyChanged(() => this.phoneNo1);
            }
        }

        private string bPhoneNo2;
        public string phoneNo2
        {
            get
            {
                return bPhoneNo2;
            }
            set
            {
                // Same null rule as phoneNo1.
                if (value == null)
                    return;

                bPhoneNo2 = value; RaisePropertyChanged(() => this.phoneNo2);
            }
        }

        private string bPhoneNo3;
        public string phoneNo3
        {
            get
            {
                return bPhoneNo3;
            }
            set
            {
                // Same null rule as phoneNo1.
                if (value == null)
                    return;

                bPhoneNo3 = value; RaisePropertyChanged(() => this.phoneNo3);
            }
        }

        private string bExtraInfo;
        public string extraInfo
        {
            get
            {
                return bExtraInfo;
            }
            set
            {
                // Same null rule, so extraInfo cannot be cleared by assigning null.
                if (value == null)
                    return;

                bExtraInfo = value; RaisePropertyChanged(() => this.extraInfo);
            }
        }

        /// <summary>
        /// isMember is a string rather than a bool, and it follows the same null rule.
        /// </summary>
        private string bIsMember;
        public string isMember
        {
            get
            {
                return bIsMember;
            }
            set
            {
                if (value == null)
                    return;

                bIsMember = value; RaisePropertyChanged(() => this.isMember);
            }
        }

        #endregion
    }
}
