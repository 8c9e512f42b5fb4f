// Stand-in for the GoogleDocsForUnity package: reads sheet cells from the CSV files in the program's Data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GoogleDocsForUnity;

public static class GoogleDocAPI
{
    static readonly Dictionary<string, List<List<string>>> sheets = new Dictionary<string, List<List<string>>>();

    internal static string PathOf(string docName)
    {
        return Path.Combine(AppContext.BaseDirectory, "Data", docName + ".csv");
    }

    internal static void Read(string docName)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var cell = new StringBuilder();
        string text = File.ReadAllText(PathOf(docName));
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"')
                    cell.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"')
                    cell.Append(text[++i]);
                else
                    quoted = false;
            }
            else if (c == '"')
                quoted = true;
            else if (c == ',' || c == '\n')
            {
                row.Add(cell.ToString());
                cell.Clear();
                if (c == '\n')
                {
                    rows.Add(row);
                    row = new List<string>();
                }
            }
            else if (c != '\r')
                cell.Append(c);
        }
        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }
        sheets[docName] = rows;
    }

    static string Cell(string docName, int row, int column)
    {
        if (!sheets.ContainsKey(docName))
            Read(docName);
        var rows = sheets[docName];
        return row < rows.Count && column < rows[row].Count ? rows[row][column] : string.Empty;
    }

    public static T GetValue<T>(string docName, int row, int column)
    {
        return (T)Convert.ChangeType(Cell(docName, row, column), typeof(T));
    }

    public static Dictionary<TKey, TValue> GetDictionary<TKey, TValue>(string docName, GDCellDictionaryRange range, int sheet)
    {
        var result = new Dictionary<TKey, TValue>();
        for (int row = range.keys.row; Cell(docName, row, range.keys.column) != string.Empty; row++)
        {
            var key = (TKey)Convert.ChangeType(Cell(docName, row, range.keys.column), typeof(TKey));
            result[key] = (TValue)Convert.ChangeType(Cell(docName, row + range.rowOffset, range.keys.column + range.columnOffset), typeof(TValue));
        }
        return result;
    }
}

namespace GoogleDocsForUnity
{
    public enum GDRanageDirection
    {
        Collumn
    }

    public class GDCellRange
    {
        public int row;
        public int column;

        // "A2" is column 0, row 1 (0-based).
        public GDCellRange(string startCell, GDRanageDirection direction)
        {
            int i = 0;
            column = 0;
            while (char.IsLetter(startCell[i]))
                column = column * 26 + char.ToUpper(startCell[i++]) - 'A' + 1;
            column--;
            row = int.Parse(startCell.Substring(i)) - 1;
        }
    }

    public class GDCellDictionaryRange
    {
        public GDCellRange keys;
        public int columnOffset;
        public int rowOffset;

        public GDCellDictionaryRange(GDCellRange keys, int columnOffset, int rowOffset)
        {
            this.keys = keys;
            this.columnOffset = columnOffset;
            this.rowOffset = rowOffset;
        }
    }

    public class GoogleDocTemplate
    {
        public string docName;
    }

    public class GoogleDocConnectorSettings
    {
        static GoogleDocConnectorSettings instance;
        public List<GoogleDocTemplate> docs = new List<GoogleDocTemplate>();

        // One template per sheet file in the Data folder.
        public static GoogleDocConnectorSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GoogleDocConnectorSettings();
                    foreach (var file in Directory.GetFiles(Path.GetDirectoryName(GoogleDocAPI.PathOf("x")), "*.csv"))
                        instance.docs.Add(new GoogleDocTemplate { docName = Path.GetFileNameWithoutExtension(file) });
                }
                return instance;
            }
        }
    }

    public static class GoogleDocReader
    {
        public static void RetivePublicSheetData(GoogleDocTemplate doc, bool showProgress)
        {
            GoogleDocAPI.Read(doc.docName);
        }
    }
}
