/*
 * Holds a three-part version number, read from dotted text such as "1.2.3" and written back in the
 * same form.
 */
using System;

namespace UpdaterLib.Model
{
    public class SNTVersion
    {
        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Extra { get; private set; }

        public SNTVersion(int major, int minor, int extra)
        {
            Major = major;
            Minor = minor;
            Extra = extra;
        }

        /// <summary>Reads "Major.Minor.Extra".</summary>
        public static SNTVersion Parse(string text)
        {
            string[] parts = text.Split('.');
            if (parts.Length != 3)
            {
                throw new FormatException(string.Format("Version '{0}' is not Major.Minor.Extra", text));
            }
            // int.Parse throws on non-numeric or overflowing parts such as "1.x.3", but it accepts
            // negative parts such as "1.-2.3".
            return new SNTVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor, Extra);
        }
    }
}
