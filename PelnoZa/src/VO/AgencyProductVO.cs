/*
 * Agency product that extends ProductVO with sort order, agency id and display fields. prdNm,
 * prdPc, favorite and isVisible raise PropertyChanged through the RaisePropertyChanged inherited
 * via ProductVO. The other properties are plain.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
    public class AgencyProductVO : ProductVO
    {
        /// <summary>
        /// Nullable sort positions and agency id, which stay null unless set.
        /// </summary>
        public int? sortSeq { get; set; }
        public int? favSortSeq { get; set; }
        public int? agencyId { get; set; }
        private string oPrdNm;
        public string prdNm
        {
            get
            {
                return oPrdNm;
            }

            set
            {
                oPrdNm = value;
                RaisePropertyChanged(() => this.prdNm);
            }
        }
        public string prdDc { get; set; }

        private int? oPrdPc;
        public int? prdPc
        {
            get
            {
                return oPrdPc;
            }

            set
            {
                oPrdPc = value;
                RaisePropertyChanged(() => this.prdPc);
            }
        }

        /// <summary>
        /// favorite is a string, not a bool.
        /// </summary>
        private string oFavorite;
        public string favorite
        {
            get
            {
                return oFavorite;
            }

            set
            {
                oFavorite = value;
                RaisePropertyChanged(() => this.favorite);
            }
        }

        /// <summary>
        /// Registration time is held as a nullable long, not a DateTime.
        /// </summary>
        public long? frstRegistPnttm { get; set; }

        /// <summary>
        /// isVisible is an int, so callers compare numbers instead of testing a bool.
        /// </summary>
        private int IsVisible;
        public int isVisible
        {
            get { return IsVisible; }
            set { IsVisible = value; RaisePropertyChanged(() => isVisible); }
        }
    }
}
