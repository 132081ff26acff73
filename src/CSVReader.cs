/*
 * Loads a text asset from Resources and turns it into rows. The first line is the header, and each
 * later non-blank line becomes a dictionary from header names to string values. The callback runs
 * once, synchronously, with the whole list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CSVReader : Immortal<CSVReader>
{
    //--------------------------------------------------------------------------
    /** Reads a Resources text table; the callback gets one row a dictionary, keyed by the header. */
    public void ReadNew(string path, Action<List<Dictionary<string, object>>> callback)
    {
        // Resources.Load returns null when nothing is found at path, so reading .text then throws
        // before the callback is reached.
        callback(Parse(Resources.Load<TextAsset>(path).text));
    }

    //--------------------------------------------------------------------------
    private List<Dictionary<string, object>> Parse(string text)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        // Splitting on '\n' alone leaves a trailing '\r' on each line; the Trim in SplitLine
        // removes it.
        string[] lines = text.Split('\n');
        string[] header = SplitLine(lines[0]);

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }

            string[] values = SplitLine(lines[i]);
            Dictionary<string, object> entry = new Dictionary<string, object>();
            // A row shorter than the header leaves the later keys out, and values past the header
            // are dropped; for example, header a,b,c with row 1,2 gives {a:"1", b:"2"}.
            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                // If two header names are the same, the later column's value wins.
                entry[header[j]] = values[j];
            }
            list.Add(entry);
        }
        return list;
    }

    //--------------------------------------------------------------------------
    private string[] SplitLine(string line)
    {
        // Quotes do not group values here; they are only trimmed from each value's ends after the
        // spaces, so ' "x" ' becomes x.
        string[] values = line.Split(',');
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = values[i].Trim().Trim('"');
        }
        return values;
    }
}
