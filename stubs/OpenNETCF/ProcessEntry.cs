// Stand-in for OpenNETCF.ToolHelp.ProcessEntry, the OpenNETCF wrapper of the device's ToolHelp process list.
// Here the processes come from System.Diagnostics.Process.
using System;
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

        public static ProcessEntry[] GetProcesses()
        {
            Process[] processes = Process.GetProcesses();
            ProcessEntry[] entries = new ProcessEntry[processes.Length];
            for (int i = 0; i < processes.Length; i++)
            {
                entries[i] = new ProcessEntry();
                entries[i].m_ProcessID = (uint)processes[i].Id;
                try
                {
                    entries[i].m_ExeFile = Path.GetFileName(processes[i].MainModule.FileName);
                }
                catch (Exception)
                {
                    entries[i].m_ExeFile = processes[i].ProcessName;
                }
            }
            return entries;
        }

        public void Kill()
        {
            Process.GetProcessById((int)m_ProcessID).Kill();
        }
    }
}
