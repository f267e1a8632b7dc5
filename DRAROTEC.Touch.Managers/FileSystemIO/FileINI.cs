using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DRAROTEC.Touch.Managers.FileSystemIO
{
    /// <summary>
    /// An INI file ("[Section]" lines, "Entry=Value" lines, ";" comments) read whole into memory;
    /// the changes are kept in memory until WritePrivateProfileStrings writes them. Section and
    /// entry names ignore case, as Windows' profile functions do; comments and order are kept.
    /// </summary>
    public class FileINI
    {
        private readonly string m_strFileName;
        private readonly List<string> m_Lines;

        /// <summary>
        /// Reads the file; FileNotFoundException when it does not exist.
        /// </summary>
        public FileINI(string strFileName)
        {
            if (!File.Exists(strFileName))
            {
                throw new FileNotFoundException(string.Format("File INI non trovato: {0}", strFileName), strFileName);
            }
            m_strFileName = strFileName;
            m_Lines = new List<string>(File.ReadAllLines(strFileName, Encoding.Default));
        }

        /// <summary>
        /// The entry's value, trimmed. A missing entry raises FileLoadException naming it; setting
        /// a missing entry adds it.
        /// </summary>
        public string this[string strSection, string strEntry]
        {
            get { return this[strSection, strEntry, true]; }
            set
            {
                int i = FindEntry(strSection, strEntry);
                if (i < 0)
                {
                    AddNewEntry(strSection, strEntry, value);
                }
                else
                {
                    m_Lines[i] = m_Lines[i].Substring(0, m_Lines[i].IndexOf('=') + 1) + value;
                }
            }
        }

        /// <summary>
        /// The entry's value, trimmed; a missing entry gives "" unless bMustExist is set, then it
        /// raises FileLoadException.
        /// </summary>
        public string this[string strSection, string strEntry, bool bMustExist]
        {
            get
            {
                int i = FindEntry(strSection, strEntry);
                if (i >= 0)
                {
                    return m_Lines[i].Substring(m_Lines[i].IndexOf('=') + 1).Trim();
                }
                if (bMustExist)
                {
                    throw new FileLoadException(string.Format("Nel file INI {0} manca la voce {1} della sezione [{2}].", m_strFileName, strEntry, strSection), m_strFileName);
                }
                return string.Empty;
            }
        }

        public bool DoesEntryNameExist(string strSection, string strEntry)
        {
            return FindEntry(strSection, strEntry) >= 0;
        }

        /// <summary>
        /// Adds the entry at the end of its section, adding the section at the end of the file
        /// when it is missing.
        /// </summary>
        public void AddNewEntry(string strSection, string strEntry, string strValue)
        {
            string line = strEntry + "=" + strValue;
            int iSection = FindSection(strSection);
            if (iSection < 0)
            {
                m_Lines.Add("[" + strSection + "]");
                m_Lines.Add(line);
                return;
            }
            int iLast = iSection;
            for (int i = iSection + 1; i < m_Lines.Count && !IsSectionLine(m_Lines[i]); i++)
            {
                if (m_Lines[i].Trim().Length > 0)
                {
                    iLast = i;
                }
            }
            m_Lines.Insert(iLast + 1, line);
        }

        /// <summary>
        /// Writes all sections and entries to the file (created or replaced).
        /// </summary>
        public bool WritePrivateProfileStrings(string strFileName)
        {
            File.WriteAllLines(strFileName, m_Lines, Encoding.Default);
            return true;
        }

        private static bool IsSectionLine(string line)
        {
            string t = line.Trim();
            return t.StartsWith("[") && t.EndsWith("]");
        }

        private int FindSection(string strSection)
        {
            for (int i = 0; i < m_Lines.Count; i++)
            {
                if (IsSectionLine(m_Lines[i]) && string.Equals(m_Lines[i].Trim().Trim('[', ']').Trim(), strSection, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private int FindEntry(string strSection, string strEntry)
        {
            int iSection = FindSection(strSection);
            if (iSection < 0)
            {
                return -1;
            }
            for (int i = iSection + 1; i < m_Lines.Count && !IsSectionLine(m_Lines[i]); i++)
            {
                int eq = m_Lines[i].IndexOf('=');
                if (eq > 0 && !m_Lines[i].TrimStart().StartsWith(";") && string.Equals(m_Lines[i].Substring(0, eq).Trim(), strEntry, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
