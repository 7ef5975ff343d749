/*
 * Asks the Windows shell to open the Properties sheet of one file, owned by the given window. It
 * fills a SHELLEXECUTEINFO with the "properties" verb and passes it to ShellExecuteEx. A failed
 * call comes back as a Win32Exception that carries the native error code.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace StopnGo
{
    /// <summary>
    /// Opens the shell's property sheet of a file.
    /// </summary>
    public static class FilePropertiesAPI
    {
        /// <summary>
        /// The shell needs this mask to run a verb such as "properties" that a shortcut-menu
        /// handler provides rather than an application association.
        /// </summary>
        const uint SEE_MASK_INVOKEIDLIST = 0x0000000C;
        const int SW_SHOW = 5;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        public static void ShowFileProperties(IntPtr owner, string fileName)
        {
            SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
            // cbSize tells the shell which layout of the structure it was given, so it must be the
            // marshalled size of this exact field list.
            info.cbSize = Marshal.SizeOf(info);
            info.fMask = SEE_MASK_INVOKEIDLIST;
            info.hwnd = owner;
            info.lpVerb = "properties";
            info.lpFile = fileName;
            info.nShow = SW_SHOW;
            // SetLastError = true on the import is what lets GetLastWin32Error return the shell's
            // error code here.
            if (!ShellExecuteEx(ref info))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }
}
