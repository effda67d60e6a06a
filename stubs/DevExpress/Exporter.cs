// Stand-in for the DevExpress ASP.NET controls, written for this project: the grid exporter. It writes
// the grid's visible data columns (captions as the header line) and its rows, after the grid's filter, to
// the response as a download named <GridViewID>.<ext>: a minimal PDF 1.4 written here (Helvetica, one
// text line per row), a BIFF .xls through NPOI's HSSFWorkbook, a plain RTF table, or CSV (UTF-8).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;

namespace DevExpress.Web.ASPxGridView.Export;

public class ASPxGridViewExporter : Control
{
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

    public string GridViewID { get; set; } = "";

    public void WritePdfToResponse() => Send("pdf", "application/pdf", Pdf());
    /// <summary>
    /// Only these four parameterless writers exist in this stub. The real exporter also has
    /// overloads that take a save-as-file flag or export options, and writers for more formats such
    /// as WriteXlsxToResponse.
    /// </summary>
    public void WriteXlsToResponse() => Send("xls", "application/vnd.ms-excel", Xls());
    public void WriteRtfToResponse() => Send("rtf", "application/rtf", Encoding.ASCII.GetBytes(Rtf()));
    public void WriteCsvToResponse() => Send("csv", "text/csv", Encoding.UTF8.GetBytes(Csv()));

    /// <summary>The captions, then each row's values, of the grid's visible columns bound to a field.</summary>
    List<object[]> Data()
    {
        var grid = (NamingContainer?.FindControl(GridViewID) ?? Page?.FindControl(GridViewID)) as ASPxGridView
            ?? throw new HttpException("GridViewID '" + GridViewID + "' of exporter '" + ID + "' names no ASPxGridView.");
        grid.EnsureData();
        var columns = grid.FieldColumns();
        var data = new List<object[]> { columns.Select(c => (object)c.HeaderText).ToArray() };
        if (grid.Rows != null)
            foreach (DataRowView r in grid.Rows) data.Add(columns.Select(c => ASPxGridView.Field(r, c.FieldName)).ToArray());
        return data;
    }

    static string Text(object v) => v == null || v is DBNull ? "" : Convert.ToString(v);

    void Send(string extension, string contentType, byte[] bytes)
    {
        HttpResponse response = Page.Response;
        response.Clear();
        response.ContentType = contentType;
        response.AddHeader("Content-Disposition", "attachment; filename=" + GridViewID + "." + extension);
        response.BinaryWrite(bytes);
        response.End();
    }

    string Csv() => string.Concat(Data().Select(line => string.Join(",", line.Select(v =>
    {
        string s = Text(v);
        return s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 || s.Trim() != s ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
    })) + "\r\n"));

    byte[] Xls()
    {
        var book = new HSSFWorkbook();
        var sheet = book.CreateSheet(WorkbookUtil.CreateSafeSheetName(GridViewID == "" ? "Sheet1" : GridViewID));
        var data = Data();
        for (int r = 0; r < data.Count; r++)
        {
            var row = sheet.CreateRow(r);
            for (int c = 0; c < data[r].Length; c++)
            {
                if (ASPxClasses.ASPxWebControl.IsNumber(data[r][c])) row.CreateCell(c).SetCellValue(Convert.ToDouble(data[r][c]));
                else row.CreateCell(c).SetCellValue(Text(data[r][c]));
            }
        }
        using var ms = new MemoryStream();
        book.Write(ms);
        return ms.ToArray();
    }

    string Rtf()
    {
        var data = Data();
        int n = data[0].Length, width = Math.Max(900, 14000 / Math.Max(1, n));
        var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs18" + "\r\n");
        foreach (var line in data)
        {
            sb.Append(@"\trowd\trgaph60");
            for (int c = 1; c <= n; c++) sb.Append(@"\cellx").Append(c * width);
            foreach (object v in line)
            {
                sb.Append(@"\pard\intbl ");
                foreach (char ch in Text(v).Replace("\r", ""))
                    sb.Append(ch == '\\' || ch == '{' || ch == '}' ? "\\" + ch : ch == '\n' ? @"\line " : ch > 127 ? @"\u" + (short)ch + "?" : ch.ToString());
                sb.Append(@"\cell ");
            }
            sb.Append("\\row\r\n");
        }
        return sb.Append(@"\pard}").ToString();
    }

    byte[] Pdf()
    {
        const int pageWidth = 842, pageHeight = 595, margin = 36, fontSize = 9, leading = 11, perPage = (pageHeight - 2 * margin) / leading;
        var lines = new List<string>();
        foreach (var row in Data())
        {
            // A line wider than the page goes on (approximate Helvetica widths, rounded up).
            string rest = string.Join(" | ", row.Select(Text)).Replace('\r', ' ').Replace('\n', ' ');
            do
            {
                double w = 0;
                int n = 0;
                while (n < rest.Length && (w += fontSize * ("mwMW@%".IndexOf(rest[n]) >= 0 ? 0.95 : char.IsUpper(rest[n]) ? 0.75 : 0.56)) <= pageWidth - 2 * margin) n++;
                n = Math.Min(rest.Length, Math.Max(1, n));
                lines.Add(rest.Substring(0, n));
                rest = rest.Substring(n);
            } while (rest.Length > 0);
        }
        int pages = (lines.Count + perPage - 1) / perPage;
        var ms = new MemoryStream();
        var offsets = new List<long>();
        void Write(string s) { var b = Latin1.GetBytes(s); ms.Write(b, 0, b.Length); }
        void Obj(string body) { offsets.Add(ms.Position); Write(offsets.Count + " 0 obj\n" + body + "\nendobj\n"); }

        Write("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
        Obj("<< /Type /Catalog /Pages 2 0 R >>");
        Obj("<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages).Select(i => (4 + 2 * i) + " 0 R")) + "] /Count " + pages + " >>");
        Obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
        for (int i = 0; i < pages; i++)
        {
            Obj("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + pageWidth + " " + pageHeight + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
            var content = new StringBuilder("BT /F1 " + fontSize + " Tf " + leading + " TL " + margin + " " + (pageHeight - margin - fontSize) + " Td\n");
            foreach (string l in lines.Skip(i * perPage).Take(perPage))
            {
                content.Append('(');
                foreach (char ch in l) content.Append(ch == '(' || ch == ')' || ch == '\\' ? "\\" + ch : ch > 255 ? "?" : ch.ToString());
                content.Append(") Tj T*\n");
            }
            content.Append("ET");
            Obj("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
        }
        long xref = ms.Position;
        Write("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => o.ToString("D10") + " 00000 n \n")) +
            "trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
        return ms.ToArray();
    }
}
