// Stand-in for Memory.Toolhelp32, the device library that sums a process's heap use through ToolHelp.
// Here it reads the process's working set.
using System;
using System.Diagnostics;

namespace Memory
{
    public static class Toolhelp32
    {
        /// <summary>
        /// Bytes of memory the process uses; 0 when it is gone.
        /// </summary>
        public static uint GetMemUsage(uint processId)
        {
            try
            {
                using (Process process = Process.GetProcessById((int)processId))
                {
                    return (uint)Math.Min(process.WorkingSet64, uint.MaxValue);
                }
            }
            catch (ArgumentException)
            {
                return 0;
            }
        }
    }
}
