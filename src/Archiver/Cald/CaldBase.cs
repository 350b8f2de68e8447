/*
 * Wraps the native CaldBase.dll archive API for managed callers. Private P/Invoke declarations map
 * each export, and public instance methods forward to them inside try/catch, so a load or call
 * failure yields a fallback value instead of an exception. The handle returned by OpenArchive or
 * OpenArchive2 is the argument taken by the find wrappers, the per-entry and whole-archive
 * getters, and CloseArchive. Exec and ConfigDialog also normalize line breaks in the text the DLL
 * writes back. The only instance state is the public SubInfo struct, which callers can pass by ref
 * to the find wrappers.
 */
using System.Text;
using System.Runtime.InteropServices;
using System;

namespace Archiver.Cald
{
    /// <summary>
    /// Apart from SubInfo, instances keep no fields, so every instance calls the same process-wide
    /// static extern entry points.
    /// </summary>
    public class CaldBase
    {
        /// <summary>
        /// Loaded on the first call to any extern below; if it can't be found, that call throws
        /// DllNotFoundException, which each public wrapper catches.
        /// </summary>
        private const string DllName = "CaldBase.dll";
        /// <summary>
        /// CharSet.Ansi sends string and StringBuilder arguments as single-byte code-page text, and
        /// the bool returns marshal as 4-byte Win32 BOOL values by default.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt16 CaldGetVersion();
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt16 CaldGetSubVersion();
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt16 CaldGetCursorInterval();
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetRunning();
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetBackGroundMode();
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetCursorMode();

        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldQueryFunctionList(int _iFunction);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldSetPriority(int _nPriority);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldSetCursorMode(bool _CursorMode);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldSetBackGroundMode(bool _bBackGroundMode);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldSetCursorInterval(Int16 _Interval);

        /// <summary>
        /// Output is a caller-allocated StringBuilder the DLL writes into; dwSize is passed through
        /// as given and is never checked against Output.Capacity here.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int Cald(IntPtr hwnd, string szCmdLine, StringBuilder szOutput, UInt32 dwSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldConfigDialog(IntPtr hwnd, StringBuilder szOptionBuffer, uint iMode);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetMethod(IntPtr _harc, StringBuilder lpBuffer, uint nSize);
        /// <summary>
        /// Sizes the inline file-name field of INDIVIDUALINFO: 512 plus one slot for the
        /// terminating null, so 513 characters.
        /// </summary>
        public const int FNAME_MAX32 = 512;

        /// <summary>
        /// Passed by ref to the find calls, which fill it in place. Without a StructLayout
        /// attribute the struct is sequential with ANSI string marshaling, so field order and every
        /// SizeConst fix the native offsets; reordering or resizing any field moves every field
        /// after it.
        /// </summary>
        public struct INDIVIDUALINFO
        {
            public uint dwOriginalSize;
            public uint dwCompressedSize;
            public uint dwCRC;
            public uint uFlag;
            public uint uOSType;
            public ushort wRatio;
            public ushort wDate;
            public ushort wTime;
            /// <summary>
            /// ByValTStr embeds a fixed 513-character array; a longer managed string is cut to 512
            /// characters plus the null when marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = FNAME_MAX32 + 1)]
            public string szFileName;
            /// <summary>
            /// Three characters of inline space between the name and the attribute text; removing
            /// it would shift szAttribute and szMode to different offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2 + 1)]
            public string dummy1;
            /// <summary>
            /// szAttribute and szMode each hold up to 7 characters plus a null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string szAttribute;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string szMode;
        }
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldCheckArchive(string szFileName, int iMode);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetFileCount(string szArcFile);

        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern IntPtr CaldOpenArchive(IntPtr _hwnd, string szFileName, uint dwMode);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern IntPtr CaldOpenArchive2(IntPtr _hwnd, string szFileName, uint dwMode, string szOption);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldCloseArchive(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldFindFirst(IntPtr _harc, string szWildName, ref INDIVIDUALINFO lpSubInfo);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldFindNext(IntPtr _harc, ref INDIVIDUALINFO lpSubInfo);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetFileName(IntPtr _harc, StringBuilder lpBuffer, uint _nSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetArcFileName(IntPtr _harc, StringBuilder lpBuffer, uint _nSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetAccessTime(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetArcCompressedSize(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetArcFileSize(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetArcOriginalSize(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetCRC(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetCompressedSize(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetCreateTime(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetOriginalSize(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetWriteTime(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetArcRatio(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern UInt32 CaldGetArcReadSize(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetArcDate(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetArcTime(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetDate(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetTime(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetRatio(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetAttribute(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetArcOSType(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldGetOSType(IntPtr _harc);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldIsSFXFile(IntPtr _harc);

        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetArcAccessTimeEx(IntPtr _harc, ref Int64 _lpftLastAccessTime);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetArcCreateTimeEx(IntPtr _harc, ref Int64 _lpftCreationTime);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetArcWriteTimeEx(IntPtr _harc, ref Int64 _lpftLastWriteTime);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetAccessTimeEx(IntPtr _harc, ref Int64 _lpftLastAccessTime);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetCreateTimeEx(IntPtr _harc, ref Int64 _lpftCreationTime);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetWriteTimeEx(IntPtr _harc, ref Int64 _lpftLastWriteTime);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetArcCompressedSizeEx(IntPtr _harc, ref Int64 _lpllSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetArcFileSizeEx(IntPtr _harc, ref Int64 _lpllSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetArcOriginalSizeEx(IntPtr _harc, ref Int64 _lpllSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetArcReadSizeEx(IntPtr _harc, ref Int64 _lpllSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetCompressedSizeEx(IntPtr _harc, ref Int64 _lpllSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldGetOriginalSizeEx(IntPtr _harc, ref Int64 _lpllSize);

        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldExtractMem(IntPtr _hwnd, string _szCmdLine, StringBuilder _szBuffer, uint _dwSize, ref uint _lpTime, ref UInt16 _lpwAttr, ref uint lpdwWriteSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldCompressMem(IntPtr _hwnd, string _szCmdLine, string _szBuffer, uint _dwSize, uint _lpTime, UInt16 _lpwAttr, ref uint lpdwWriteSize);

        /// <summary>
        /// The size parameter is a UInt16, so no buffer length above 65535 can be described to this
        /// call.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern void CaldGetDllName(StringBuilder szDllName, UInt16 dwSize);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern int CaldSetDllName(string szDllName);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldSetDllIndex(UInt16 idx);
        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern void CaldGetExtractCommand(StringBuilder szExtractCommand, uint dwSize);

        [DllImport(DllName, CharSet = CharSet.Ansi)]
        private static extern bool CaldIsApiCalled();

        /// <summary>
        /// Public and mutable; find calls can fill it when it is passed by ref.
        /// </summary>
        public INDIVIDUALINFO SubInfo;

        /// <summary>
        /// new INDIVIDUALINFO() gives all numbers zero and all strings null, the same value the
        /// field would have by default.
        /// </summary>
        public CaldBase() { this.SubInfo = new INDIVIDUALINFO(); }

        /// <summary>
        /// Returns true only when the DLL reports a nonzero result; any exception, such as a
        /// missing DLL, gives false.
        /// </summary>
        public bool CheckArchive(string FileName, int Mode)
        {
            // Strips leading and trailing double quotes, so a quoted path like "C:\a.zip" loses
            // its quotes; this runs outside the try, so a null FileName throws
            // NullReferenceException to the caller.
            FileName = FileName.Trim('"');
            try { return CaldBase.CaldCheckArchive(FileName, Mode) != 0; }
            catch { return false; }
        }

        public int ConfigDialog(IntPtr hwnd, StringBuilder szOptionBuffer, uint iMode)
        {
            try
            {
                int ret = CaldBase.CaldConfigDialog(hwnd, szOptionBuffer, iMode);

                // Normalizes every line break to Environment.NewLine through a <br /> placeholder.
                // With NewLine as \r\n, "a\r\nb\nc\rd" becomes "a<br />b\nc\rd", then "a<br
                // />b\nc<br />d", then "a<br />b<br />c<br />d", and finally has \r\n at each
                // break. Handling \r\n first keeps it one break instead of two; any literal <br />
                // already in the text also becomes a newline.
                szOptionBuffer.Replace(Environment.NewLine, "<br />");
                szOptionBuffer.Replace("\r", "<br />");
                szOptionBuffer.Replace("\n", "<br />");
                szOptionBuffer.Replace("<br />", Environment.NewLine);

                return ret;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Runs a command line through the DLL's main entry and returns its int result, with the
        /// same line-break normalization as ConfigDialog applied to Output.
        /// </summary>
        public int Exec(IntPtr _hwnd, string CommandLine, StringBuilder Output, UInt32 _dwSize)
        {
            try
            {
                int ret = CaldBase.Cald(_hwnd, CommandLine, Output, _dwSize);

                // A null Output makes this Replace throw, and the catch returns -1 even though the
                // DLL call already ran.
                Output.Replace(Environment.NewLine, "<br />");
                Output.Replace("\r", "<br />");
                Output.Replace("\n", "<br />");
                Output.Replace("<br />", Environment.NewLine);

                return ret;
            }
            catch { return -1; }
        }
        /// <summary>
        /// Each wrapper from here on swallows every exception and returns a fallback: false for
        /// bool results, 0 or -1 for most ints, UInt32.MaxValue for UInt32 sizes and times,
        /// IntPtr.Zero for handles.
        /// </summary>
        public bool GetCursorMode()
        {
            try { return CaldBase.CaldGetCursorMode(); }
            catch { return false; }
        }
        public int GetFileCount(string FileName)
        {
            // Same quote stripping as CheckArchive; a null name again throws before the try.
            FileName = FileName.Trim('"');
            try { return CaldBase.CaldGetFileCount(FileName); }
            catch { return -1; }
        }
        public bool GetBackGroundMode()
        {
            try { return CaldBase.CaldGetBackGroundMode(); }
            catch { return false; }
        }
        /// <summary>
        /// The native UInt16 widens to int without loss, so results range from 0 to 65535; the
        /// fallback is 0.
        /// </summary>
        public int GetCursorInterval()
        {
            try { return CaldBase.CaldGetCursorInterval(); }
            catch { return 0; }
        }
        public bool GetRunning()
        {
            try { return CaldBase.CaldGetRunning(); }
            catch { return false; }
        }
        public int GetSubVersion()
        {
            try { return CaldBase.CaldGetSubVersion(); }
            catch { return 0; }
        }
        public int GetVersion()
        {
            try { return CaldBase.CaldGetVersion(); }
            catch { return 0; }
        }
        public bool QueryFunctionList(int Function)
        {
            try { return CaldBase.CaldQueryFunctionList(Function); }
            catch { return false; }
        }
        public bool SetBackGroundMode(bool BackGroundMode)
        {
            try { return CaldBase.CaldSetBackGroundMode(BackGroundMode); }
            catch { return false; }
        }
        public bool SetCursorMode(bool CursorMode)
        {
            try { return CaldBase.CaldSetCursorMode(CursorMode); }
            catch { return false; }
        }
        /// <summary>
        /// Interval is a signed Int16, unlike the unsigned UInt16 that GetCursorInterval reads, so
        /// values above 32767 cannot be passed.
        /// </summary>
        public bool SetCursorInterval(Int16 Interval)
        {
            try { return CaldBase.CaldSetCursorInterval(Interval); }
            catch { return false; }
        }
        public bool SetPriority(int Priority)
        {
            try { return CaldBase.CaldSetPriority(Priority); }
            catch { return false; }
        }
        /// <summary>
        /// Forwards directly; Size is passed as given rather than taken from Buffer.Capacity, and
        /// Time, Attr and WriteSize are ref so the DLL can write back into the caller's variables.
        /// Returns -1 if the call throws.
        /// </summary>
        public int ExtractMem(
            IntPtr hwnd,
            string CommandLine,
            StringBuilder Buffer,
            UInt32 Size,
            ref uint Time,
            ref UInt16 Attr,
            ref uint WriteSize)
        {
            try
            {
                return CaldExtractMem(hwnd, CommandLine, Buffer, Size, ref Time, ref Attr, ref WriteSize);
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Counterpart of ExtractMem with the input given as a string and Time and Attr passed by
        /// value; only WriteSize is passed by ref.
        /// </summary>
        public int CompressMem(
            IntPtr hwnd,
            string CommandLine,
            string Buffer,
            UInt32 Size,
            UInt32 Time,
            UInt16 Attr,
            ref uint WriteSize)
        {
            try
            {
                return CaldCompressMem(hwnd, CommandLine, Buffer, Size, Time, Attr, ref WriteSize);
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns the handle the harc-taking methods expect, or IntPtr.Zero if the call throws.
        /// </summary>
        public IntPtr OpenArchive(IntPtr hwnd, string FileName, uint Mode)
        {
            FileName = FileName.Trim('"');
            try { return CaldBase.CaldOpenArchive(hwnd, FileName, Mode); }
            catch { return IntPtr.Zero; }
        }
        /// <summary>
        /// Same as OpenArchive with an extra Option string passed to the DLL unchanged; only
        /// FileName is quote-trimmed.
        /// </summary>
        public IntPtr OpenArchive2(IntPtr hwnd, string FileName, uint Mode, string Option)
        {
            FileName = FileName.Trim('"');
            try { return CaldBase.CaldOpenArchive2(hwnd, FileName, Mode, Option); }
            catch { return IntPtr.Zero; }
        }
        /// <summary>
        /// Takes the handle from OpenArchive or OpenArchive2; -1 if the call throws.
        /// </summary>
        public int CloseArchive(IntPtr harc)
        {
            try { return CaldBase.CaldCloseArchive(harc); }
            catch { return -1; }
        }
        /// <summary>
        /// subinfo is passed by ref so the DLL fills the caller's struct in place, and the SubInfo
        /// field can be passed here. wildname is sent unchanged, without the quote trimming used
        /// for file names.
        /// </summary>
        public int FindFirst(IntPtr harc, string wildname, ref INDIVIDUALINFO subinfo)
        {
            try { return CaldBase.CaldFindFirst(harc, wildname, ref subinfo); }
            catch { return -1; }
        }
        /// <summary>
        /// Takes the same handle and struct as FindFirst and refills subinfo on each call.
        /// </summary>
        public int FindNext(IntPtr harc, ref INDIVIDUALINFO subinfo)
        {
            try { return CaldBase.CaldFindNext(harc, ref subinfo); }
            catch { return -1; }
        }

        /// <summary>
        /// UInt32 getters return UInt32.MaxValue, 4294967295, when the call throws, a value kept
        /// apart from 0.
        /// </summary>
        public UInt32 GetAccessTime(IntPtr harc)
        {
            try { return CaldBase.CaldGetAccessTime(harc); }
            catch { return UInt32.MaxValue; }
        }
        public UInt32 GetArcCompressedSize(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcCompressedSize(harc); }
            catch { return UInt32.MaxValue; }
        }
        public int GetArcDate(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcDate(harc); }
            catch { return -1; }
        }
        public int GetArcFileName(IntPtr harc, StringBuilder lpBuffer, uint nSize)
        {
            try { return CaldBase.CaldGetArcFileName(harc, lpBuffer, nSize); }
            catch { return -1; }
        }
        public UInt32 GetArcFileSize(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcFileSize(harc); }
            catch { return UInt32.MaxValue; }
        }
        public UInt32 GetArcOriginalSize(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcOriginalSize(harc); }
            catch { return UInt32.MaxValue; }
        }
        public int GetArcOSType(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcOSType(harc); }
            catch { return -1; }
        }
        public int GetArcRatio(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcRatio(harc); }
            catch { return -1; }
        }
        public UInt32 GetArcReadSize(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcReadSize(harc); }
            catch { return UInt32.MaxValue; }
        }
        public int GetArcTime(IntPtr harc)
        {
            try { return CaldBase.CaldGetArcTime(harc); }
            catch { return -1; }
        }
        public int GetAttribute(IntPtr harc)
        {
            try { return CaldBase.CaldGetAttribute(harc); }
            catch { return -1; }
        }
        public UInt32 GetCompressedSize(IntPtr harc)
        {
            try { return CaldBase.CaldGetCompressedSize(harc); }
            catch { return UInt32.MaxValue; }
        }
        public int GetCRC(IntPtr harc)
        {
            try { return CaldBase.CaldGetCRC(harc); }
            catch { return -1; }
        }
        public UInt32 GetCreateTime(IntPtr harc)
        {
            try { return CaldBase.CaldGetCreateTime(harc); }
            catch { return UInt32.MaxValue; }
        }
        public int GetDate(IntPtr harc)
        {
            try { return CaldBase.CaldGetDate(harc); }
            catch { return -1; }
        }
        public int GetFileName(IntPtr harc, StringBuilder lpBuffer, uint nSize)
        {
            try { return CaldBase.CaldGetFileName(harc, lpBuffer, nSize); }
            catch { return -1; }
        }
        /// <summary>
        /// The fallback here is 32801 rather than the -1 used by the other int getters.
        /// </summary>
        public int GetMethod(IntPtr harc, StringBuilder lpBuffer, uint nSize)
        {
            try { return CaldBase.CaldGetMethod(harc, lpBuffer, nSize); }
            catch { return 32801; }
        }
        public UInt32 GetOriginalSize(IntPtr harc)
        {
            try { return CaldBase.CaldGetOriginalSize(harc); }
            catch { return UInt32.MaxValue; }
        }
        public int GetRatio(IntPtr harc)
        {
            try { return CaldBase.CaldGetRatio(harc); }
            catch { return -1; }
        }
        public int GetTime(IntPtr harc)
        {
            try { return CaldBase.CaldGetTime(harc); }
            catch { return -1; }
        }
        public UInt32 GetWriteTime(IntPtr harc)
        {
            try { return CaldBase.CaldGetWriteTime(harc); }
            catch { return UInt32.MaxValue; }
        }
        /// <summary>
        /// The Ex variants return a bool and write a 64-bit value through the ref argument; they
        /// return false if the call throws.
        /// </summary>
        public bool GetAccessTimeEx(IntPtr harc, ref Int64 TimeEx)
        {
            try { return CaldBase.CaldGetAccessTimeEx(harc, ref TimeEx); }
            catch { return false; }
        }
        public bool GetArcAccessTimeEx(IntPtr harc, ref Int64 TimeEx)
        {
            try { return CaldBase.CaldGetArcAccessTimeEx(harc, ref TimeEx); }
            catch { return false; }
        }
        public bool GetArcCreateTimeEx(IntPtr harc, ref Int64 TimeEx)
        {
            try { return CaldBase.CaldGetArcCreateTimeEx(harc, ref TimeEx); }
            catch { return false; }
        }
        public bool GetArcWriteTimeEx(IntPtr harc, ref Int64 TimeEx)
        {
            try { return CaldBase.CaldGetArcWriteTimeEx(harc, ref TimeEx); }
            catch { return false; }
        }
        public bool GetCreateTimeEx(IntPtr harc, ref Int64 TimeEx)
        {
            try { return CaldBase.CaldGetCreateTimeEx(harc, ref TimeEx); }
            catch { return false; }
        }
        public bool GetWriteTimeEx(IntPtr harc, ref Int64 TimeEx)
        {
            try { return CaldBase.CaldGetWriteTimeEx(harc, ref TimeEx); }
            catch { return false; }
        }
        /// <summary>
        /// Int64 sizes reach past the 4294967295 ceiling of the plain UInt32 size getters.
        /// </summary>
        public bool GetArcCompressedSizeEx(IntPtr harc, ref Int64 Size)
        {
            try { return CaldBase.CaldGetArcCompressedSizeEx(harc, ref Size); }
            catch { return false; }
        }
        public bool GetArcFileSizeEx(IntPtr harc, ref Int64 Size)
        {
            try { return CaldBase.CaldGetArcFileSizeEx(harc, ref Size); }
            catch { return false; }
        }
        public bool GetArcOriginalSizeEx(IntPtr harc, ref Int64 Size)
        {
            try { return CaldBase.CaldGetArcOriginalSizeEx(harc, ref Size); }
            catch { return false; }
        }
        public bool GetArcReadSizeEx(IntPtr harc, ref Int64 Size)
        {
            try { return CaldBase.CaldGetArcReadSizeEx(harc, ref Size); }
            catch { return false; }
        }
        public bool GetCompressedSizeEx(IntPtr harc, ref Int64 Size)
        {
            try { return CaldBase.CaldGetCompressedSizeEx(harc, ref Size); }
            catch { return false; }
        }
        public bool GetOriginalSizeEx(IntPtr harc, ref Int64 Size)
        {
            try { return CaldBase.CaldGetOriginalSizeEx(harc, ref Size); }
            catch { return false; }
        }
        public int GetOSType(IntPtr harc)
        {
            try { return CaldBase.CaldGetOSType(harc); }
            catch { return -1; }
        }
        public int IsSFXFile(IntPtr harc)
        {
            try { return CaldBase.CaldIsSFXFile(harc); }
            catch { return -1; }
        }
        /// <summary>
        /// Uses the builder's Capacity as the size, so the caller sets the room when constructing
        /// it, e.g. new StringBuilder(260). A null builder throws on Capacity inside the try and is
        /// swallowed, so the method just returns.
        /// </summary>
        public void GetExtractCommand(StringBuilder ExtractCommand)
        {
            try { CaldBase.CaldGetExtractCommand(ExtractCommand, (UInt32)ExtractCommand.Capacity); }
            catch { }
        }

        public String GetDllName()
        {
            try
            {
                // 256 is both the capacity allocated and the size given to the DLL, so the two
                // must change together.
                StringBuilder DllName = new StringBuilder(256);
                CaldBase.CaldGetDllName(DllName, 256);
                return DllName.ToString();
            }
            catch { return ""; }
        }

        public int SetDllName(String DllName)
        {
            try { return CaldBase.CaldSetDllName(DllName); }
            catch { return 0; }
        }

        /// <summary>
        /// The cast to ushort keeps only the low 16 bits in an unchecked context, so 65537 becomes
        /// 1 and -1 becomes 65535.
        /// </summary>
        public bool SetDllIndex(int idx)
        {
            try { return CaldBase.CaldSetDllIndex((ushort)idx); }
            catch { return false; }
        }

        public bool IsApiCalled()
        {
            try { return CaldBase.CaldIsApiCalled(); }
            catch { return false; }
        }
    }
}
