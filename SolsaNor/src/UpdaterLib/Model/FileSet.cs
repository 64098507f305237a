using System.Collections.Generic;

namespace UpdaterLib.Model
{
    /// <summary>Files installed the same way; the subclass tells how.</summary>
    public abstract class FileSet
    {
        public List<ListModel> Collection { get; private set; }

        protected FileSet()
        {
            Collection = new List<ListModel>();
        }
    }

    /// <summary>Copied only.</summary>
    public class NormalFileSet : FileSet
    {
    }

    /// <summary>ActiveX files: unregistered before and registered after the copy.</summary>
    public class RegistlFileSet : FileSet
    {
    }

    /// <summary>Programs: running processes of that name are ended before the copy.</summary>
    public class ExecutableFileSet : FileSet
    {
    }
}
