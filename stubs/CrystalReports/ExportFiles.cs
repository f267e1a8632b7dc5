// Part of the Crystal Reports stand-in: writes the export files of ReportDocument, a one-page
// PDF (Helvetica, uncompressed text) and a BIFF2 .xls sheet, one text line per row.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Real Crystal Reports exports lay out the report's designed sections and data. The files
    /// built here hold only the text lines from ReportDocument.Lines: a one-page PDF with one line
    /// per text row, or an .xls sheet with one line per cell row.
    /// </summary>
    internal static class ExportFiles
    {
        static readonly Encoding Ansi = Encoding.GetEncoding(1252);

        internal static byte[] Pdf(List<string> lines)
        {
            StringBuilder text = new StringBuilder("BT /F1 11 Tf 40 810 Td 15 TL\n");
            foreach (string line in lines)
                text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            text.Append("ET");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + Ansi.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream"
            };
            MemoryStream pdf = new MemoryStream();
            List<long> offsets = new List<long>();
            Write(pdf, "%PDF-1.4\n");
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Position);
                Write(pdf, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = pdf.Position;
            StringBuilder tail = new StringBuilder("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
                tail.Append(offset.ToString("D10")).Append(" 00000 n \n");
            tail.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Write(pdf, tail.ToString());
            return pdf.ToArray();
        }

        internal static byte[] Xls(List<string> lines)
        {
            MemoryStream xls = new MemoryStream();
            BinaryWriter w = new BinaryWriter(xls);
            w.Write((ushort)0x0009); w.Write((ushort)4); w.Write((ushort)0x0002); w.Write((ushort)0x0010); // BOF, foglio
            w.Write((ushort)0x0042); w.Write((ushort)2); w.Write((ushort)1252); // CODEPAGE
            for (int row = 0; row < lines.Count; row++)
            {
                byte[] chars = Ansi.GetBytes(lines[row].Length > 255 ? lines[row].Substring(0, 255) : lines[row]);
                w.Write((ushort)0x0004); w.Write((ushort)(8 + chars.Length)); // LABEL
                w.Write((ushort)row); w.Write((ushort)0); w.Write(new byte[3]); w.Write((byte)chars.Length); w.Write(chars);
            }
            w.Write((ushort)0x000A); w.Write((ushort)0); // EOF
            w.Flush();
            return xls.ToArray();
        }

        static void Write(Stream s, string text)
        {
            byte[] bytes = Ansi.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}
