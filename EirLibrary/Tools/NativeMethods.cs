/*
 * Declares the user32 and shell32 calls, with the structure and enums they need, that let Eir
 * bring a window to the front and fetch the UAC shield stock icon.
 */
using System;
using System.Runtime.InteropServices;

namespace EirLibrary.Tools
{
    /// <summary>
    /// Windows API calls used by Eir: window activation and the UAC shield stock icon.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Returns an HRESULT, zero on success. cbSize must hold Marshal.SizeOf of the structure
        /// before the call, and the hIcon filled in when SHGSI_ICON is asked for must later be
        /// released with DestroyIcon.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int SHGetStockIconInfo(SHSTOCKICONID siid, SHGSI uFlags, ref SHSTOCKICONINFO psii);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHSTOCKICONINFO
        {
            public uint cbSize;
            public IntPtr hIcon;
            public int iSysIconIndex;
            public int iIcon;
            /// <summary>
            /// The layout must match the native structure field for field, this inline path buffer
            /// included, or the call rejects cbSize.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szPath;
        }

        public enum SHSTOCKICONID : uint
        {
            SIID_SHIELD = 77
        }

        [Flags]
        public enum SHGSI : uint
        {
            SHGSI_SMALLICON = 0x1,
            SHGSI_ICON = 0x100
        }
    }
}
