/*
 * Finds the parent of a process by asking WMI for that process's ParentProcessId and then opening
 * the parent by that id.
 */
using System;
using System.Diagnostics;
using System.Management;

namespace ELBETIA.sftp.connector
{
    public static class ProcessExtensions
    {
        /// <summary>
        /// The process that started the given one, read from Windows' process table.
        /// </summary>
        public static Process Parent(this Process aProcess)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = " + aProcess.Id))
            using (ManagementObjectCollection results = searcher.Get())
            {
                // The query matches one process id, so only the first row is used. When there is
                // no row, as for an ended process, the method falls through to null.
                foreach (ManagementObject result in results)
                {
                    // GetProcessById throws ArgumentException when no process with that id is
                    // still running.
                    return Process.GetProcessById(Convert.ToInt32(result["ParentProcessId"]));
                }
            }
            return null;
        }
    }
}
