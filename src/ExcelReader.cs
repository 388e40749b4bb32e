/*
 * Loads a tab-separated text file into an in-memory table. The first non-empty line gives the
 * column titles, and each later line becomes a row keyed by a zero-based row index and column
 * index. Cells are read back by row number and title name through Info.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ExcelReader
{
    public class ExcelInfo
    {
        public Dictionary<int, Dictionary<int, string>> m_dicInfo =
            new Dictionary<int, Dictionary<int, string>>();
        private Dictionary<string, int> m_dicTitle = new Dictionary<string, int>();
        private int m_nLineCount = 0;

        public void SetTitles(string[] t)
        {
            for(int i = 0; i < t.Length; i++)
            {
                // Dictionary.Add throws if two columns share a title.
                m_dicTitle.Add(t[i], i);
            }
        }

        public void SetLineCount(int nLineCount)
        {
            m_nLineCount = nLineCount;
        }

        public int GetLineCount()
        {
            return m_nLineCount;
        }

        /// <summary>
        /// Creates the row on first use and overwrites an existing cell instead of throwing.
        /// </summary>
        public void SetInfo(int i, int j, string str)
        {
            if(!m_dicInfo.ContainsKey(i))
            {
                m_dicInfo.Add(i, new Dictionary<int, string>());
            }

            if (!m_dicInfo[i].ContainsKey(j))
            {
                m_dicInfo[i].Add(j, str);
            }
            else
            {
                m_dicInfo[i][j] = str;
            }
        }

        public string GetInfo(int line, string strTitle)
        {
            // Throws KeyNotFoundException for an unknown title, a missing row, or a row with fewer
            // cells than the title's column.
            int nCol = m_dicTitle[strTitle];
            return m_dicInfo[line][nCol];
        }
    }

    private ExcelInfo m_info = null;

    public ExcelInfo Info
    {
        get
        {
            return m_info;
        }
    }

    public void Read(string strFile)
    {
        string str = FileReader.GetFileText(strFile);
        // On null text, Info keeps whatever it held before.
        if (null == str)
        {
            return;
        }
        // Splitting on both '\n' and '\r' and dropping empty entries handles CRLF endings and
        // skips blank lines, so "a\r\n\r\nb" yields two lines.
        string[] s = str.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        if (s.Length > 0)
        {
            m_info = new ExcelInfo();

            m_info.SetTitles(s[0].Split('\t'));
            // The title line is excluded, so three lines give a count of 2.
            m_info.SetLineCount(s.Length-1);
            for (int i = 1; i < s.Length; ++i) 
            {
                string[] a = s[i].Split('\t');
                for (int j = 0; j < a.Length; ++j)
                {
                    // i-1 makes the first data line row 0.
                    m_info.SetInfo(i-1, j, a[j]);
                }
            }
        }
       
    }

}
