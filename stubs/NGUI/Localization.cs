// Stand-in for NGUI's Localization: Resources/Localization.txt is a CSV "KEY,English,Chinese";
// language picks the column.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] mLanguages;
    static Dictionary<string, string[]> mDictionary;
    static int mIndex;

    static Localization()
    {
        Engine.Resetting += () => mIndex = 0;
    }

    public static string language
    {
        get
        {
            Load();
            // The language is the first column after every reset, while NGUI reads the saved
            // choice from PlayerPrefs.
            return mLanguages[mIndex];
        }
        set
        {
            // Setting the language here only switches the column, while NGUI also saves the choice
            // in PlayerPrefs and broadcasts OnLocalize so that labels refresh.
            Load();
            int index = System.Array.IndexOf(mLanguages, value);
            if (index >= 0)
                mIndex = index;
        }
    }

    // The text of the key in the current language, or the key itself when it has none.
    public static string Get(string key, bool warnIfMissing = true)
    {
        Load();
        string[] values;
        if (mDictionary.TryGetValue(key, out values) && mIndex < values.Length)
            return values[mIndex];
        if (warnIfMissing)
            Debug.LogWarning("Localization key not found: '" + key + "' for language " + mLanguages[mIndex]);
        return key;
    }

    static void Load()
    {
        if (mDictionary != null)
            return;
        mDictionary = new Dictionary<string, string[]>();
        mLanguages = new string[] { "English" };
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null)
            return;
        List<string[]> rows = ReadCsv(asset.text);
        string[] header = rows[0];
        mLanguages = new string[header.Length - 1];
        System.Array.Copy(header, 1, mLanguages, 0, mLanguages.Length);
        for (int i = 1; i < rows.Count; i++)
        {
            string[] values = new string[rows[i].Length - 1];
            System.Array.Copy(rows[i], 1, values, 0, values.Length);
            mDictionary[rows[i][0]] = values;
        }
    }

    // Fields may be quoted; a quote inside a quoted field is doubled.
    static List<string[]> ReadCsv(string text)
    {
        List<string[]> rows = new List<string[]>();
        List<string> fields = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    field.Append(text[++i]);
                else if (c == '"')
                    quoted = false;
                else
                    field.Append(c);
            }
            else if (c == '"')
                quoted = true;
            else if (c == ',')
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                fields.Add(field.ToString());
                field.Clear();
                if (fields.Count > 1 || fields[0].Length > 0)
                    rows.Add(fields.ToArray());
                fields.Clear();
            }
            else
                field.Append(c);
        }
        fields.Add(field.ToString());
        if (fields.Count > 1 || fields[0].Length > 0)
            rows.Add(fields.ToArray());
        return rows;
    }
}
