/*
 * Keeps the current agency's repair items in two static caches, an item list and a
 * StringCollection of their names, and keeps them in step with the server through one lazily
 * created instance. InitRepairItemInfo fills the caches only while the item cache is empty, either
 * from the server or by creating default items. Adds and deletes change the caches only after the
 * server reports success. The current user's member info must be set first, because every item
 * carries its agency id.
 */
using log4net;
using RestSharp.Deserializers;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.Util;
using PelnoZa.VO;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PelnoZa.Management
{
    public class RepairItemInfoManager : RESTManager
    {
        #region Instance
        public static string LastError;
        private static RepairItemInfoManager repairItemManager;
        public static List<RepairItemVO> repairItems;
        public static StringCollection repairItemsString;
        private static ILogger logger = new Logger(typeof(RepairItemInfoManager));
        public static RepairItemInfoManager Instance
        {
            get
            {
                if (repairItemManager == null)
                {
                    repairItemManager = new RepairItemInfoManager();
                }
                return repairItemManager;
            }
        }
        #endregion

        public void InitRepairItemInfo()
        {
            // A failed fetch returns null and is treated like an agency with no items, so the
            // defaults get created.
            if (repairItems == null || repairItems.Count == 0)
            {
                repairItems = GetRepairItems(UserManager.Instance.MemberInfo.agencyId);
                if (repairItems == null || repairItems.Count == 0)
                {
                    // Both caches must exist before the AddRepairItem calls below, because each
                    // successful add appends to them.
                    repairItemsString = new StringCollection();
                    repairItems = new List<RepairItemVO>();
                    // Seeds one item with amount 0 and six unnamed items with amount 1000, each
                    // sent to the server; any insert the server rejects is missing from the
                    // caches.
                    AddRepairItem("없음", 0);
                    AddRepairItem("", 1000);
                    AddRepairItem("", 1000);
                    AddRepairItem("", 1000);
                    AddRepairItem("", 1000);
                    AddRepairItem("", 1000);
                    AddRepairItem("", 1000);
                }
                else
                {
                    repairItemsString = new StringCollection();
                    foreach (RepairItemVO vo in repairItems)
                    {
                        repairItemsString.Add(vo.repairItem);
                    }
                }
            }
        }

        private RepairItemVO CreateRepairItem(string name, int amount)
        {
            RepairItemVO item = new RepairItemVO()
            {
                agencyId = UserManager.Instance.MemberInfo.agencyId,
                repairItem = name,
                amount = amount
            };
            return item;
        }

        public RepairItemVO AddRepairItem(string name, int amount)
        {
            RepairItemVO vo = CreateRepairItem(name, amount);
            var request = RESTProductAPI.InsertRepairItem(vo);
            var response = GetClient(RESTProductAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;
            // Null Data or a success flag of false returns null and leaves both caches untouched.
            if (response.Data != null && response.Data.success)
            {
                repairItems.Add(vo);
                repairItemsString.Add(name);
                return vo;
            }
            return null;
        }

        public bool DeleteRepairItem(RepairItemVO vo)
        {
            var request = RESTProductAPI.RemoveRepairItem(vo);
            var response = GetClient(RESTProductAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null) return false;

            if (response.Data.success)
            {
                repairItems.Remove(vo);
                // StringCollection.Remove drops only the first matching name, so with duplicate
                // names, such as the blank defaults, each delete removes one entry.
                repairItemsString.Remove(vo.repairItem);
                return true;
            }

            return false;
  
        }

        /// <summary>
        /// Returns the first item whose name matches exactly, so duplicate names resolve to the
        /// earliest cached item.
        /// </summary>
        public static RepairItemVO FindRepairItem(string repair)
        {
            foreach (var item in repairItems)
            {
                if (item.repairItem == repair)
                {
                    return item;
                }
            }
            return null;
        }

        public List<RepairItemVO> GetRepairItems(int agencyId)
        {
            var request =  RESTProductAPI.GetRepairItems(agencyId);
            var response = GetClient(RESTProductAPI.BASE).Execute<RepairItemListJson>(request);
            LastError = response.ErrorMessage;
            
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

    }
}
