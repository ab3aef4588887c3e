/*
 * Holds details about one file. Setting Path builds a FileInfo and copies the file's creation
 * time. Setting Name also derives a shortened display Title. Info, CreationTime and Title get
 * their values only through those two setters, while Size keeps whatever is assigned.
 */
using System;
using System.IO;

namespace FingerPoint.Domain
{
    public class ProgramInfo
    {
        #region member vars

        private string m_Path;
        private string m_Title;
        private DateTime m_CreationTime;
        private FileInfo m_Info;
        private UInt32 m_Size;
        private string m_Name;

        #endregion member vars

        #region member methods

        #endregion member methods

        #region member properties
   
        public UInt32 Size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public FileInfo Info
        {
            get { return m_Info; }
            set
            {
            }
        }


        public DateTime CreationTime
        {
            get { return m_CreationTime; }
            set
            {
            }
        }

        public string Title
        {
            get { return m_Title; }
            set
            {
            }
        }

        public string Path
        {
            get { return m_Path; }
            set
            {
                // FileInfo is constructed first, so a null, empty or malformed path throws before
                // any field changes; the creation time is a snapshot taken at this moment.
                m_Info = new FileInfo(value);
                m_CreationTime = m_Info.CreationTime;
                m_Path = value;
            }
        }

        public string Name
        {
            get { return m_Name; }
            set
            {
                // Names longer than 15 characters are cut for Title: a 20-character name becomes
                // its first 15 characters plus "...", 18 in all; a null name throws here.
                if(value.Length > 15) {
                    m_Title = value.Substring(0, 15) + "...";
                }
                else {
                    m_Title = value;
                }
                m_Name = value;
            }
        }

        #endregion member properties
    }
}
