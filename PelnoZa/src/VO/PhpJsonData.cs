/*
 * Standalone class that does not derive from JsonData, holding an int result plus message and info
 * strings.
 */
namespace PelnoZa.VO
{
    public class PhpJsonData
    {
        public int result { get; set; }
        public string message { get; set; }

        public string info { get; set; }
    }
}
