/*
 * Builds an .xlsx workbook in memory with NPOI, saves it to disk under the given folder, then
 * sends that saved file as the whole HTTP response and ends the request. Rows run down one sheet
 * in this order: the detail lines, a blank row, a bold header of column names, one row per table
 * row, a blank row, then the footer lines. The three per-column arrays are read by column
 * position, so each must have at least as many entries as the table has columns.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

/// <summary>
/// Writes a DataTable to an .xlsx workbook (NPOI) with detail lines above it, saves it in the given
/// folder and sends it to the browser as a download.
/// </summary>
public class GenericExcelExport
{
    /// <param name="columnTypes">per column: V text, I integer, D decimal</param>
    /// <param name="columnSizes">per column: a length, or "precision,scale" for a decimal</param>
    /// <param name="columnWidths">per column: the width in characters</param>
    public void ExportToExcel(string[] columnTypes, string[] columnSizes, string[] columnWidths, DataTable table, string folder, string excelVersion, string fileName, string[] details, string[] footer)
    {
        IWorkbook book = new XSSFWorkbook();
        ISheet sheet = book.CreateSheet("Sheet1");
        IFont bold = book.CreateFont();
        bold.IsBold = true;
        ICellStyle header = book.CreateCellStyle();
        header.SetFont(bold);
        int rowIndex = 0;
        // Each detail line goes in column A of its own row. The extra increment below leaves one
        // empty row before the header whenever details is not null, even if it is an empty array.
        foreach (string line in details ?? new string[0])
            sheet.CreateRow(rowIndex++).CreateCell(0).SetCellValue(line);
        if (details != null) rowIndex++;

        ICellStyle[] styles = new ICellStyle[table.Columns.Count];
        IRow headerRow = sheet.CreateRow(rowIndex++);
        for (int c = 0; c < table.Columns.Count; c++)
        {
            ICell cell = headerRow.CreateCell(c);
            cell.SetCellValue(table.Columns[c].ColumnName);
            cell.CellStyle = header;
            // NPOI measures widths in 1/256 of a character, so a width of "12" becomes 3072.
            sheet.SetColumnWidth(c, int.Parse(columnWidths[c]) * 256);
            string type = columnTypes[c];
            if (type == "D" || type == "I")
            {
                string[] size = columnSizes[c].Split(',');
                int scale = type == "D" && size.Length > 1 ? int.Parse(size[1]) : 0;
                styles[c] = book.CreateCellStyle();
                styles[c].DataFormat = book.CreateDataFormat().GetFormat(scale > 0 ? "0." + new string('0', scale) : "0");
            }
        }
        foreach (DataRow row in table.Rows)
        {
            IRow sheetRow = sheet.CreateRow(rowIndex++);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                ICell cell = sheetRow.CreateCell(c);
                string text = Convert.ToString(row[c], CultureInfo.InvariantCulture);
                double number;
                if (styles[c] != null && double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                {
                    cell.SetCellValue(number);
                    cell.CellStyle = styles[c];
                }
                else
                    cell.SetCellValue(text);
            }
        }
        if (footer != null)
            foreach (string line in footer)
                sheet.CreateRow(++rowIndex).CreateCell(0).SetCellValue(line);

        // CreateDirectory does nothing when the folder already exists, and File.Create overwrites
        // an existing file of the same name.
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, fileName + ".xlsx");
        using (FileStream stream = File.Create(file))
            book.Write(stream);

        HttpResponse response = HttpContext.Current.Response;
        response.Clear();
        response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xlsx");
        response.WriteFile(file);
        // End aborts the rest of the request with a ThreadAbortException, so no code after the
        // ExportToExcel call runs in this request.
        response.End();
    }
}
