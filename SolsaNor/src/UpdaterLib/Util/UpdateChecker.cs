/*
 * Downloads update.xml from the configured update site and turns it into either the server's
 * version or an UpdateInfo tree of datasets, targets, file sets and files. Each public call
 * downloads the document afresh, so every call costs one request. UPDATER_WEB_URL must be set
 * before either method runs; a trailing slash on it is dropped.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using UpdaterLib.Config;
using UpdaterLib.Model;

namespace UpdaterLib.Util
{
    /// <summary>
    /// Reads {UPDATER_WEB_URL}/update.xml:
    /// &lt;update version="1.2.3"&gt;&lt;dataset name=".."&gt;&lt;target directory="ROOT"&gt;
    /// &lt;files action="normal|registry|process"&gt;&lt;file path="/" name="a.dll" size="123"/&gt;...
    /// </summary>
    public static class UpdateChecker
    {
        public static SNTVersion GetServerVersion()
        {
            // A missing version attribute passes null to Parse, which then fails on text.Split.
            return SNTVersion.Parse((string)Load().Root.Attribute("version"));
        }

        public static UpdateInfo GetUpdateInfo()
        {
            UpdateInfo info = new UpdateInfo();
            info.WebRootURL = WebRoot;
            foreach (XElement dataSetElement in Load().Root.Elements("dataset"))
            {
                UpdateDataSet dataSet = new UpdateDataSet();
                dataSet.Name = (string)dataSetElement.Attribute("name");
                foreach (XElement targetElement in dataSetElement.Elements("target"))
                {
                    UpdateSet updateSet = new UpdateSet();
                    updateSet.TargetDirectory = (string)targetElement.Attribute("directory");
                    foreach (XElement filesElement in targetElement.Elements("files"))
                    {
                        FileSet fileSet = NewFileSet((string)filesElement.Attribute("action"));
                        // A missing path or name gives null, but a missing size throws, because
                        // the long cast rejects a null attribute.
                        fileSet.Collection.AddRange(filesElement.Elements("file").Select(f => new ListModel
                        {
                            FilePath = (string)f.Attribute("path"),
                            FileName = (string)f.Attribute("name"),
                            FileSize = (long)f.Attribute("size")
                        }));
                        updateSet.FileSets.Add(fileSet);
                    }
                    // Add throws on a second target with the same directory in one dataset, and on
                    // a target with no directory attribute, whose key is null.
                    dataSet.DataSet.Add(updateSet.TargetDirectory, updateSet);
                }
                info.DataSets.Add(dataSet);
            }
            return info;
        }

        private static string WebRoot
        {
            get { return UpdaterConfig.UPDATER_WEB_URL.TrimEnd('/'); }
        }

        /// <summary>
        /// An unknown or missing action falls back to a plain copy set.
        /// </summary>
        private static FileSet NewFileSet(string action)
        {
            switch (action)
            {
                case "registry":
                    return new RegistlFileSet();
                case "process":
                    return new ExecutableFileSet();
                default:
                    return new NormalFileSet();
            }
        }

        /// <summary>
        /// The whole response is read into memory before parsing, and network or HTTP failures
        /// surface as WebException.
        /// </summary>
        private static XDocument Load()
        {
            using (WebClient client = new WebClient())
            using (MemoryStream stream = new MemoryStream(client.DownloadData(WebRoot + "/update.xml")))
            {
                return XDocument.Load(stream);
            }
        }
    }
}
