/*
 * Saves each named list view's column arrangement and provides click-to-sort for WPF ListViews
 * with a GridView layout. SetListColumnTag stamps each column header's Tag with the column's
 * original position. SaveColumnOrder later reads those tags in on-screen order and stores them
 * under a list key, and SetListColumnOrder moves columns back into a stored order. All orders live
 * in ListColumnOrders, which InitListViewInfo loads from the ListViewInfo setting before any
 * lookup or save. SortGrid remembers the last sorted property per list, so a repeated click
 * reverses the direction.
 */
using log4net;
using RestSharp.Serialization.Json;
using RestSharp.Serializers;
using PelnoZa.Log;
using PelnoZa.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelnoZa.Management
{
    public class ListViewManager
    {
        #region Instance
        public static List<ListColumnOrderData> ListColumnOrders;
        private static ILogger logger = new Logger(typeof(ListViewManager));
        #endregion

        #region ListName
        /// <summary>
        /// The string values, not the field names, are the keys written into the saved setting, so
        /// changing a value orphans that list's stored column order.
        /// </summary>
        public const string HOME_RECEIVE_LIST = "HOME_RECEIVE_LIST";
        public const string HOME_COLLECT_LIST = "HOME_COLLECT_LIST";
        public const string HOME_DELIVER_LIST = "HOME_DELIVER_LIST";

        public const string HOME_MEMBER_LIST = "HOME_MEMBER_LIST";
        public const string HOME_MEMBER_ORDER_LIST = "HOME_MEMBER_ORDER_LIST";

        public const string CUSTOMER_MEMBER_LIST = "CUSTOMER_MEMBER_LIST";

        public const string CLEAN_MEMBER_ORDER_LIST = "CLEAN_MEMBER_ORDER_LIST";
        public const string CLEAN_MEMBER_ORDER_DONE_LIST = "CLEAN_MEMBER_DONE_ORDER_LIST";
        public const string CLEAN_MEMBER_DELIVERY_DONE_LIST = "CLEAN_MEMBER_DONE_DELIVERY_LIST";

        public const string CLEAN_MEMBER_ORDER_DETAIL_LIST = "CLEAN_MEMBER_ORDER_DETAIL_LIST";
        public const string ADD_ORDER_ORDER_DETAIL_LIST = "ADD_ORDER_ORDER_DETAIL_LIST";

        public const string CUSTOMER_APPYMEMBER_LIST = "CUSTOMER_APPYMEMBER_LIST";
        public const string CUSTOMER_APPNMEMBER_LIST = "CUSTOMER_APPNMEMBER_LIST";
        public const string CUSTOMER_HAMEMBER_LIST = "CUSTOMER_HAMEMBER_LIST";
        public const string CUSTOMER_ANMEMBER_LIST = "CUSTOMER_ANMEMBER_LIST";

        public const string TOTAL_UNPAIED_LIST = "TOTAL_UNPAIED_LIST";
        public const string SALES_LIST = "SALES_LIST";
        public const string NOT_RELEASE_LIST = "NOT_RELEASE_LIST";
        public const string CARD_AND_CASH_LIST = "CARD_AND_CASH_LIST";
        public const string OUT_AND_SUB_LIST = "OUT_AND_SUB_LIST";
        public const string OUT_LIST = "OUT_LIST";
        public const string SUB_LIST = "SUB_LIST";
        public const string BUSINESS_LIST = "BUSINESS_LIST";
        public const string WAITANDDELIVERY_LIST = "WAITANDDELIVERY_LIST";

        public const string MONEYBOOK_LIST = "MONEYBOOK_LIST";
        public const string MONEYBOOKCASH_LIST = "MONEYBOOKCASH_LIST";
        public const string MONEYBOOKCARD_LIST = "MONEYBOOKCARD_LIST";

        #endregion
        public static void InitListViewInfo()
        {
            string content = PelnoZa.Properties.Settings.Default.ListViewInfo;
            if (string.IsNullOrWhiteSpace(content))
            {
                ListColumnOrders = new List<ListColumnOrderData>();
                return;
            }

            // Any deserialization failure falls back to an empty list, so every list starts with
            // its default column order.
            try
            {
                RestSharp.RestResponse response = new RestSharp.RestResponse();
                response.Content = content;
                JsonDeserializer d = new JsonDeserializer();
                ListColumnOrders = d.Deserialize<List<ListColumnOrderData>>(response);
            }
            catch
            {
                ListColumnOrders = new List<ListColumnOrderData>();
            }
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, or null when the key was never saved;
        /// the first entry with a matching key wins.
        /// </summary>
        public static List<int> GetListColumnOrders(string listName)
        {
            foreach (var data in ListColumnOrders)
            {
                if (data.key == listName)
                {
                    return data.orders;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the orders of an existing key or appends a new entry, so saving the same list
        /// twice does not add a duplicate key.
        /// </summary>
        public static void AddListColumnOrders(string listName, List<int> columnOrders)
        {
            bool isExist = false;

            foreach (var data in ListColumnOrders)
            {
                if (data.key == listName)
                {
                    data.orders = columnOrders;
                    isExist = true;
                    break;
                }
            }

            if (!isExist)
            {
                ListColumnOrderData orders = new ListColumnOrderData();
                orders.key = listName;
                orders.orders = columnOrders;
                ListColumnOrders.Add(orders);
            }
        }

        public static void Save()
        {
            var ser = new RestSharp.Serialization.Json.JsonSerializer();
            string content = ser.Serialize(ListColumnOrders);
            PelnoZa.Properties.Settings.Default.ListViewInfo = content;
            PelnoZa.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Records each column's original index in its current display position. For example, if
        /// the user dragged the third column to the front, the tags read 2, 0, 1 and that list is
        /// stored under key. Headers must be GridViewColumnHeader objects, and columns with no Tag
        /// are skipped.
        /// </summary>
        public static void SaveColumnOrder(ListView lv, string key)
        {
            List<int> columnOrders = new List<int>();
            foreach (var column in (lv.View as GridView).Columns)
            {
                if ((column.Header as GridViewColumnHeader).Tag != null)
                {
                    columnOrders.Add((int)(column.Header as GridViewColumnHeader).Tag);
                }
            }
            AddListColumnOrders(key, columnOrders);
            Save();
        }

        /// <summary>
        /// Must run on the untouched column layout, before any reordering, because these tags are
        /// the identities that saved orders refer to and SetListColumnOrder casts them to int.
        /// </summary>
        public static void SetListColumnTag(ListView lv)
        {
            for (int columnIndex = 0; columnIndex < (lv.View as GridView).Columns.Count; columnIndex++)
            {
                ((lv.View as GridView).Columns[columnIndex].Header as GridViewColumnHeader).Tag = columnIndex;
            }
        }

        /// <summary>
        /// For each position, finds the column whose tag matches the saved value, searching only
        /// from that position onward, and moves it there. Example: saved 2, 0, 1 with tags 0, 1, 2;
        /// position 0 finds tag 2 at index 2, and Move(2, 0) gives 2, 0, 1; positions 1 and 2 then
        /// already match. A saved value with no matching tag leaves newIndex at the current
        /// position, so the move does nothing.
        /// </summary>
        public static void SetListColumnOrder(ListView lv, string key)
        {
            List<int> columnOrders = GetListColumnOrders(key);

            if (columnOrders != null && columnOrders.Count > 0)
            {
                for (int orderIndex = 0; orderIndex < columnOrders.Count; orderIndex++)
                {
                    int orderNum = columnOrders[orderIndex];
                    int tag = (int)((lv.View as GridView).Columns[orderIndex].Header as GridViewColumnHeader).Tag;
                    
                    if (orderNum != tag)
                    {
                        int newIndex = orderIndex;

                        for (int j = orderIndex; j < (lv.View as GridView).Columns.Count; j++)
                        {
                            if ((int)((lv.View as GridView).Columns[j].Header as GridViewColumnHeader).Tag == orderNum)
                            {
                                newIndex = j;
                            }
                        }

                        (lv.View as GridView).Columns.Move((newIndex), orderIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a list view name to the exact prop string it was last sorted by.
        /// </summary>
        private static Dictionary<string, string> listOrderMap = new Dictionary<string, string>();
        /// <summary>
        /// prop may name several properties separated by commas; each becomes a sort key, in that
        /// order and with the same direction.
        /// </summary>
        public static void SortGrid(ListView listView, string listViewName, string prop, ListSortDirection defaultDirection = ListSortDirection.Ascending)
        {
            string lastSortProperty = null;
            
            if (listOrderMap.ContainsKey(listViewName))
            {
                lastSortProperty = listOrderMap[listViewName];
            }

            var view = (CollectionView)CollectionViewSource.GetDefaultView(listView.ItemsSource);
            if (view == null) return;

            List<SortDescription> sortDescriptions = new List<SortDescription>();
            foreach (string sortString in prop.Split(','))
            {
                SortDescription sortDescription = new SortDescription(sortString, defaultDirection);
                sortDescriptions.Add(sortDescription);
            }

            // Repeating the same prop flips the direction of the view's first current sort key.
            // The first click gives defaultDirection, say Ascending, the second gives Descending
            // and the third Ascending again. A different prop starts over at defaultDirection.
            if (prop == lastSortProperty && view.SortDescriptions.Count > 0)
            {
                for (int i = 0; i < sortDescriptions.Count; i++ )
                {
                    SortDescription sortDescription = sortDescriptions[i];
                    sortDescription.Direction = view.SortDescriptions[0].Direction == ListSortDirection.Ascending ?
                        ListSortDirection.Descending : ListSortDirection.Ascending;
                    // SortDescription is a struct, so the changed copy has to be written back into
                    // the list.
                    sortDescriptions[i] = sortDescription;
                }
                

                
            }

            if (listOrderMap.ContainsKey(listViewName))
            {
                listOrderMap[listViewName] = prop;
            }
            else
            {
                listOrderMap.Add(listViewName, prop);
            }

            // Existing sort keys are replaced, not extended, so only the latest click's properties
            // order the view.
            view.SortDescriptions.Clear();
            foreach (SortDescription sortDescription in sortDescriptions)
            {
                view.SortDescriptions.Add(sortDescription);
            }

        }

        /// <summary>
        /// One saved arrangement: key is a list name constant, and orders holds the original column
        /// indices in display order.
        /// </summary>
        public class ListColumnOrderData
        {
            /*
             * ex) DRIVER_LIST_TAB
             */
            public string key { set; get; }

            /*
             * ex) 0, 1, 2 
             */
            public List<int> orders { set; get; }
        }
    }
}
