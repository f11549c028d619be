// Stand-in for Microsoft.Reporting.WebForms (ReportViewer's LocalReport), which no registry serves.
// NOT the real renderer: Render("PDF") writes a plain PDF listing, per data row, the .rdlc's fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class LocalReport
    {
        public string ReportPath { get; set; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public byte[] Render(string format)
        {
            // Only PDF is accepted here; the real LocalReport.Render also takes other formats such
            // as Excel, Word and Image instead of throwing.
            if (format != "PDF")
            {
                throw new NotSupportedException("Stand-in renders only PDF, not " + format);
            }
            if (!File.Exists(ReportPath))
            {
                throw new FileNotFoundException("Report not found: " + ReportPath, ReportPath);
            }
            var sets = XDocument.Load(ReportPath).Descendants().Where(e => e.Name.LocalName == "DataSet").ToList();
            var lines = new List<string> { Path.GetFileName(ReportPath) };
            foreach (var source in DataSources)
            {
                var set = sets.FirstOrDefault(d => (string)d.Attribute("Name") == source.Name);
                if (set == null)
                {
                    throw new InvalidOperationException(ReportPath + " has no DataSet named " + source.Name);
                }
                var fields = set.Descendants().Where(e => e.Name.LocalName == "DataField").Select(e => e.Value).ToList();
                Wrap(source.Name + ": " + string.Join(" | ", fields), lines);
                foreach (var row in (source.Value as IListSource)?.GetList() ?? source.Value as IEnumerable ?? new object[0])
                {
                    Wrap(string.Join(" | ", fields.Select(f => TypeDescriptor.GetProperties(row).Find(f, true)?.GetValue(row))), lines);
                }
            }
            return Pdf(lines);
        }

        private static void Wrap(string text, List<string> lines)
        {
            text = new string(text.Select(c => c < ' ' ? ' ' : c > '\u00ff' || (c > '\u007e' && c < '\u00a0') ? '?' : c).ToArray());
            while (text.Length > 90)
            {
                var cut = text.LastIndexOf(' ', 90);
                cut = cut > 45 ? cut : 90;
                lines.Add(text.Substring(0, cut));
                text = "    " + text.Substring(cut).TrimStart();
            }
            lines.Add(text);
        }

        private static byte[] Pdf(List<string> lines)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", "", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var kids = "";
            for (var first = 0; first < lines.Count; first += 68)
            {
                var content = new StringBuilder();
                for (var i = first; i < lines.Count && i < first + 68; i++)
                {
                    var text = lines[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
                    content.Append($"BT /F1 {(i == 0 ? 12 : 8)} Tf 36 {800 - 11 * (i - first)} Td ({text}) Tj ET\n");
                }
                kids += $" {objects.Count + 1} 0 R";
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {content.Length} >>\nstream\n{content}\nendstream");
            }
            objects[1] = $"<< /Type /Pages /Kids [{kids} ] /Count {(lines.Count + 67) / 68} >>";
            var pdf = new StringBuilder("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
            var xref = $"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n";
            for (var i = 0; i < objects.Count; i++)
            {
                xref += $"{pdf.Length:D10} 00000 n \n";
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            pdf.Append($"{xref}trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{pdf.Length}\n%%EOF\n");
            return pdf.ToString().Select(c => (byte)c).ToArray();
        }
    }
}
