/*
 * Keeps the column setup of list views as a JSON string in the CleanProcessColumnInfo application
 * setting, shared through one lazily created instance. InitSave builds a new checked entry for
 * each column of each given list view and overwrites the stored setting through Save.
 * GetColumnInfos reads that setting back into ColumnVO objects.
 */
using RestSharp.Serialization.Json;
using RestSharp.Serializers;
using System.Collections.Generic;
using System.Windows.Controls;
using PelnoZa.VO;

namespace PelnoZa.Management
{
    class ColumnManger
    {
        private static ColumnManger columnManager;
        public static ColumnManger Instance
        {
            get
            {
                if (columnManager == null)
                {
                    columnManager = new ColumnManger();
                }
                return columnManager;
            }
        }

        public void InitSave(List<ListView> listViews)
        {
            List<ColumnVO> columnVOs = new List<ColumnVO>();
            int id = 0;
            int type = 0;
            foreach (var i in listViews)
            {
                GridView grid = i.View as GridView;
                // Starts at index 2, so the first two columns of each grid are never stored. IDs
                // keep counting across views while type counts the views: with grids of 5 and 4
                // columns, IDs 0 to 2 get type 0 and IDs 3 to 4 get type 1.
                for (int index = 2; index < grid.Columns.Count; index++)
                {
                    ColumnVO cvo = new ColumnVO();
                    cvo.ColumnID = id;
                    cvo.ColumnTitle = (grid.Columns[index].Header as GridViewColumnHeader).Content as string;
                    cvo.IsChecked = true;
                    cvo.ColumnType = type;
                    columnVOs.Add(cvo);
                    id++;
                }
                type++;
            }
            Save(columnVOs);
        }

        public List<ColumnVO> GetColumnInfos()
        {
            var infou = Properties.Settings.Default.CleanProcessColumnInfo;
            // An unset or blank setting yields an empty list and no parse is attempted.
            if (string.IsNullOrWhiteSpace(infou))
            {
                return new List<ColumnVO>();
            }

            var response = new RestSharp.RestResponse();
            response.Content = infou;
            return new JsonDeserializer().Deserialize<List<ColumnVO>>(response);
        }

        public void Save(List<ColumnVO> columnList)
        {
            var json = new JsonSerializer();
            var cont = json.Serialize(columnList);

            Properties.Settings.Default.CleanProcessColumnInfo = cont;
            Properties.Settings.Default.Save();
        }

    }
}
