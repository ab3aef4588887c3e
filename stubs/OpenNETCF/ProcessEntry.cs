// Stand-in for OpenNETCF.ToolHelp.ProcessEntry, the OpenNETCF wrapper of the device's ToolHelp process list.
// Here the processes come from System.Diagnostics.Process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace OpenNETCF.ToolHelp
{
    public class ProcessEntry
    {
        private uint m_ProcessID;
        private string m_ExeFile;

        public uint ProcessID
        {
            get { return m_ProcessID; }
        }

        public string ExeFile
        {
            get { return m_ExeFile; }
        }

        /// <summary>
        /// One entry for each running process; a process that ends while it is read is left out.
        /// </summary>
        public static ProcessEntry[] GetProcesses()
        {
            List<ProcessEntry> entries = new List<ProcessEntry>();
            foreach (Process process in Process.GetProcesses())
            {
                using (process)
                {
                    ProcessEntry entry = new ProcessEntry();
                    entry.m_ProcessID = (uint)process.Id;
                    try
                    {
                        entry.m_ExeFile = Path.GetFileName(process.MainModule.FileName);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            entry.m_ExeFile = process.ProcessName;
                        }
                        catch (InvalidOperationException)
                        {
                            continue;
                        }
                    }
                    entries.Add(entry);
                }
            }
            return entries.ToArray();
        }

        public void Kill()
        {
            Process.GetProcessById((int)m_ProcessID).Kill();
        }
    }
}
