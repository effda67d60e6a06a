using System;
using System.Data;

public class Converter
{
    /// <summary>The edit format of the date editors.</summary>
    public string GetDateFormat(string kind)
    {
        return "dd-MM-yyyy";
    }

    public string ArrangeDate2(string date)
    {
        return Convert.ToDateTime(date).ToString("dd-MM-yyyy");
    }

    /// <summary>The table as an XML document: NewDataSet, one element per row.</summary>
    public string ConvertDataTableToXML(DataTable table)
    {
        DataSet ds = new DataSet();
        if (table.TableName == "") table.TableName = "Table";
        ds.Tables.Add(table.Copy());
        return ds.GetXml();
    }
}
