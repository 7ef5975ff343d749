/*
 * Suspends or resumes every thread of a process in one native call. Each call opens a handle to
 * the process ID, passes it to NtSuspendProcess or NtResumeProcess and closes it again. No handle
 * or state is kept between calls.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace StopnGo
{
    /// <summary>
    /// Suspends and resumes a whole process at once through the native process calls.
    /// </summary>
    public static class ThreadMaster
    {
        /// <summary>
        /// Only the suspend/resume access right is asked for, the one both NT calls need.
        /// </summary>
        const int PROCESS_SUSPEND_RESUME = 0x0800;

        [DllImport("kernel32.dll")]
        static extern IntPtr OpenProcess(int dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("kernel32.dll")]
        static extern bool CloseHandle(IntPtr hObject);

        [DllImport("ntdll.dll")]
        static extern int NtSuspendProcess(IntPtr processHandle);

        [DllImport("ntdll.dll")]
        static extern int NtResumeProcess(IntPtr processHandle);

        public static void SuspendProcess(Process p)
        {
            IntPtr handle = OpenProcess(PROCESS_SUSPEND_RESUME, false, p.Id);
            NtSuspendProcess(handle);
            CloseHandle(handle);
        }

        public static void ResumeProcess(Process p)
        {
            IntPtr handle = OpenProcess(PROCESS_SUSPEND_RESUME, false, p.Id);
            NtResumeProcess(handle);
            CloseHandle(handle);
        }
    }
}
