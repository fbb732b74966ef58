// Stand-in for SautinSoft.UseOffice, which drives Microsoft Word, a host program. No licence exists:
// InitWord answers 4, the trial being over. ConvertFile writes the source document's text.
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace SautinSoft
{
    public class UseOffice
    {
        public enum eDirection
        {
            HTML_to_DOCX,
            HTML_to_XPS
        }

        public string Serial { get; set; }

        public int InitWord()
        {
            return 4;
        }

        public int ConvertFile(string sourcePath, string destinationPath, eDirection direction)
        {
            string text = Regex.Replace(File.ReadAllText(sourcePath), "<[^>]*>", "");
            File.WriteAllText(destinationPath, WebUtility.HtmlDecode(text));
            return 0;
        }

        public void CloseWord()
        {
        }
    }
}
