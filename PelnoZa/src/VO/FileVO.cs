/*
 * File attachment record in which every field is a string, including size and creation date.
 * Numeric or date use therefore needs parsing.
 */
namespace PelnoZa.VO
{
    public class FileVO
    {
        public string atchFileId { get; set; }
        public string creatDt { get; set; }
        public string fileCn { get; set; }
        public string fileExtsn { get; set; }
        public string fileMg { get; set; }
        public string fileSn { get; set; }
        public string fileStreCours { get; set; }
        public string orignlFileNm { get; set; }
        public string streFileNm { get; set; }
        public string formNm { get; set; }
    }
}
