/*
 * Reads a text asset line by line as tab-separated rows. The first non-empty row becomes the
 * columns header. Each later ReadRow call returns the next non-empty row, with quote characters
 * trimmed from the ends of each cell. An asset that is missing or has no rows marks the reader
 * invalid.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// CSV reader support.
/// </summary>
public class CsvReader 
{
    public string[] columns;
    public readonly bool invalid;
    private StringReader reader;
    public readonly string name;

    public CsvReader(TextAsset textFile)
    {
        if(textFile == null)
        {
            invalid = true;
            return;
        }
        name    = textFile.name;
        reader  = new StringReader(textFile.text);
        // Reading the header counts it, so rowNum is 1 once construction succeeds.
        columns = ReadRow();
        if(columns == null)
        {
            invalid = true;
        }
    }

    public int rowNum
    {
        get; private set;
    }

    public string debugInfo
    {
        get
        {
            if(invalid)
                return string.Empty;
            return name + "(Row " + rowNum + "): ";
        }
    }

    /// <summary>
    /// Returns null and sets rowNum to -1 when the reader is invalid or the input is used up.
    /// </summary>
    public string[] ReadRow() 
    {
        if(invalid)
        {
            rowNum = -1;
            return null;
        }

        string line = reader.ReadLine();
        if(line == null)
        {
            rowNum = -1;
            return null;
        }
        bool emptyLine = true;
        string[] columns = line.Split("\t".ToCharArray());
        for(int i=0;i<columns.Length;i++)
        {
            // Only quotes at the start and end of a cell are removed. A tab inside quotes still
            // splits the cell.
            columns[i] = columns[i].Trim("\"".ToCharArray());
            if(columns[i].Length>0)
                emptyLine = false;
        }
        // Blank rows are still counted, so rowNum tracks the line in the file, which debugInfo
        // reports.
        rowNum++;

        if(emptyLine)
        {
            // A row whose cells are all empty after trimming is skipped by reading the next one.
            return ReadRow();
        }
        return columns;
    }
}
