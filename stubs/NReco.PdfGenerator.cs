// Stand-in for NReco.PdfGenerator (not served): hands the HTML to Debian's wkhtmltopdf program.
using System.Diagnostics;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        /// <summary>Renders the HTML file to a PDF file; wkhtmltopdf takes '/' paths.</summary>
        public void GeneratePdfFromFile(string htmlFilePath, string coverHtml, string outputPdfFilePath)
        {
            ProcessStartInfo start = new ProcessStartInfo("wkhtmltopdf", "--quiet \"" + htmlFilePath.Replace('\\', '/') + "\" \"" + outputPdfFilePath.Replace('\\', '/') + "\"");
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
                process.WaitForExit();
        }
    }
}
