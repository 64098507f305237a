using System.Collections.Generic;
using System.Linq;

namespace UpdaterLib.Model
{
    /// <summary>The files of the newest version on the update site.</summary>
    public class UpdateInfo
    {
        /// <summary>Files lie at {WebRootURL}/{version}/{TargetDirectory or CUSTOM}/{FilePath}/{FileName}.</summary>
        public string WebRootURL { get; set; }
        public List<UpdateDataSet> DataSets { get; private set; }

        public UpdateInfo()
        {
            DataSets = new List<UpdateDataSet>();
        }

        private IEnumerable<ListModel> Files()
        {
            return DataSets.SelectMany(d => d.DataSet.Values).SelectMany(u => u.FileSets).SelectMany(f => f.Collection);
        }

        public int GetFileCount()
        {
            return Files().Count();
        }

        public long GetFileSize()
        {
            return Files().Sum(f => f.FileSize);
        }
    }

    public class UpdateDataSet
    {
        public string Name { get; set; }

        /// <summary>Update sets keyed by their TargetDirectory.</summary>
        public Dictionary<string, UpdateSet> DataSet { get; private set; }

        public UpdateDataSet()
        {
            DataSet = new Dictionary<string, UpdateSet>();
        }
    }

    public class UpdateSet
    {
        /// <summary>"ROOT", a folder name, or "CUSTOM:&lt;path&gt;"; see UpdaterConfig.GetFullDirectoryName.</summary>
        public string TargetDirectory { get; set; }
        public List<FileSet> FileSets { get; private set; }

        public UpdateSet()
        {
            FileSets = new List<FileSet>();
        }
    }

    public class ListModel
    {
        /// <summary>Folder under the target, written with '/' and starting with it ("/" is the target itself).</summary>
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
    }
}
