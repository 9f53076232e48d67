// Stand-in for SelectPdf's HTML-to-PDF converter (HtmlToPdf, its Options, PdfDocument), with only the
// members part 001 calls. The HTML goes to Debian's wkhtmltopdf (package wkhtmltopdf), whose PDF is kept
// in memory until Save writes it. Margins are in points, as in SelectPdf.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SelectPdf
{
    public class HtmlToPdfOptions
    {
        public bool KeepImagesTogether { get; set; }
        public int MarginTop { get; set; }
        public int MarginBottom { get; set; }
    }

    public class HtmlToPdf
    {
        public HtmlToPdfOptions Options { get; } = new HtmlToPdfOptions();

        public PdfDocument ConvertHtmlString(string html)
        {
            string input = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            string output = Path.ChangeExtension(input, ".pdf");
            if (Options.KeepImagesTogether)
                html = "<style>img{page-break-inside:avoid}</style>" + html;
            File.WriteAllText(input, html, Encoding.UTF8);
            try
            {
                // wkhtmltopdf wants the same unit on all four margins; left and right stay at its 10mm.
                string args = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "-q --encoding utf-8 -T {0:0.##}mm -B {1:0.##}mm -L 10mm -R 10mm \"{2}\" \"{3}\"",
                    Options.MarginTop * 25.4 / 72, Options.MarginBottom * 25.4 / 72, input, output);
                ProcessStartInfo start = new ProcessStartInfo("wkhtmltopdf", args)
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(start))
                {
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0 || !File.Exists(output))
                        throw new Exception("wkhtmltopdf failed (" + process.ExitCode + "): " + error.Trim());
                }
                return new PdfDocument(File.ReadAllBytes(output));
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }
    }

    public class PdfDocument
    {
        private byte[] content;

        internal PdfDocument(byte[] content)
        {
            this.content = content;
        }

        public void Save(string fileName)
        {
            File.WriteAllBytes(fileName, content);
        }

        public void Close()
        {
            content = null;
        }
    }
}
