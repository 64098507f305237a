/*
 * Base for the result wrappers, holding a success flag and a message; each subclass adds a typed
 * result.
 */
namespace PelnoZa.VO
{
    public class JsonData
    {
        public bool success { get; set; }
        public string message { get; set; }
    }
}
