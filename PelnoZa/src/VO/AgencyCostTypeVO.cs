/*
 * Observable pair of an agency id and a cost type.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
    public class AgencyCostTypeVO : ObservableObject
    {
        private int AgencyId;
        public int agencyId
        {
            get
            {
                return AgencyId;
            }

            set
            {
                // Both setters raise PropertyChanged on every assignment, even when the value is
                // unchanged, so bound views refresh.
                AgencyId = value;
                RaisePropertyChanged(() => this.agencyId);
            }
        }
        private string CostType;
        public string costType
        {
            get
            {
                return CostType;
            }

            set
            {
                CostType = value;
                RaisePropertyChanged(() => this.costType);
            }
        }
    }
}
