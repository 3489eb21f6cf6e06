/*
 * Writes a Windows minidump of a process through dbghelp's MiniDumpWriteDump. The file-name
 * overloads create or truncate the target file and choose a flag set from isFull. They then hand
 * the open file handle to the handle-based Write, which fills the exception record and picks one
 * of the two native signatures. After the stream is disposed, a dump file left at zero bytes is
 * deleted, so a write that produced nothing leaves no empty file behind.
 */
using AlvaVio.Library.IO;
using Microsoft.Win32.SafeHandles;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace AlvaVio.Library.Interop
{
    public class MiniDumpHlp
    {
        [Flags]
        public enum Option : uint
        {
             Normal                           = 0x00000000,
             WithDataSegs                     = 0x00000001,
             WithFullMemory                   = 0x00000002,
             WithHandleData                   = 0x00000004,
             FilterMemory                     = 0x00000008,
             ScanMemory                       = 0x00000010,
             WithUnloadedModules              = 0x00000020,
             WithIndirectlyReferencedMemory   = 0x00000040,
             FilterModulePaths                = 0x00000080,
             WithProcessThreadData            = 0x00000100,
             WithPrivateReadWriteMemory       = 0x00000200,
             WithoutOptionalData              = 0x00000400,
             WithFullMemoryInfo               = 0x00000800,
             WithThreadInfo                   = 0x00001000,
             WithCodeSegs                     = 0x00002000,
             WithoutAuxiliaryState            = 0x00004000,
             WithFullAuxiliaryState           = 0x00008000,
             WithPrivateWriteCopyMemory       = 0x00010000,
             IgnoreInaccessibleMemory         = 0x00020000,
             /// <summary>
             /// Union of the eighteen flag bits above, 0x00000001 through 0x00020000; it is a mask
             /// rather than a dump mode to request on its own.
             /// </summary>
             ValidTypeFlags                   = 0x0003ffff,
        }

        /// <summary>
        /// Pack = 4, together with the 4-byte BOOL marshalling below, keeps this struct laid out
        /// like the native exception-information record that the ref overload passes by pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct MiniDumpExceptionInformation
        {
            public uint ThreadId;
            public IntPtr ExceptionPointers;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ClientPointers;
        }
        
        /// <summary>
        /// Minidump create function.
        /// Documentation is at http://msdn2.microsoft.com/en-us/library/ms680360.aspx
        /// </summary>
        [DllImport("dbghelp.dll", EntryPoint = "MiniDumpWriteDump", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        static extern bool MiniDumpWriteDump(
            IntPtr hProcess,
            uint processId,
            SafeHandle hFile,
            uint dumpType,
            ref MiniDumpExceptionInformation expParam,
            IntPtr userStreamParam,
            IntPtr callbackParam);

        /// <summary>
        /// Same native entry point, but expParam is a raw pointer so IntPtr.Zero can be passed when
        /// there is no exception record.
        /// </summary>
        [DllImport("dbghelp.dll", EntryPoint = "MiniDumpWriteDump", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        static extern bool MiniDumpWriteDump(
            IntPtr hProcess,
            uint processId,
            SafeHandle hFile,
            uint dumpType,
            IntPtr expParam,
            IntPtr userStreamParam,
            IntPtr callbackParam);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId", ExactSpelling = true)]
        static extern uint GetCurrentThreadId();

        public static bool Write(Process process, SafeHandle fileHandle, Option options, bool insideException)
        {
            IntPtr processHandle = process.Handle;
            uint processId = (uint)process.Id;

            MiniDumpExceptionInformation exp;
            // A thread id from GetCurrentThreadId is only meaningful for the calling process, so
            // for any other process the field is set to 0.
            exp.ThreadId = (process.Id == Process.GetCurrentProcess().Id) ? GetCurrentThreadId() : 0;
            exp.ClientPointers = false;
            exp.ExceptionPointers = IntPtr.Zero;

            if (insideException)
            {
                // Marshal.GetExceptionPointers yields zero when no exception is being handled, and
                // the check below then falls back to the record-less call.
                exp.ExceptionPointers = Marshal.GetExceptionPointers();
            }

            bool fResult = false;
            if (exp.ExceptionPointers == IntPtr.Zero)
            {
                fResult = MiniDumpWriteDump(processHandle, processId, fileHandle, (uint)options, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                fResult = MiniDumpWriteDump(processHandle, processId, fileHandle, (uint)options, ref exp, IntPtr.Zero, IntPtr.Zero);
            }

            return fResult;
        }

        public static void Write(String fileName, bool isFull, bool insideException = false)
        {
            Write(Process.GetCurrentProcess(), fileName, isFull, insideException);
        }

        public static void Write(Process process, String fileName, bool isFull, bool insideException = false)
        {
            // FileMode.Create overwrites any existing file, and the using block closes the handle
            // before the size check below.
            using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
            {
                // When isFull is true, the flags request full memory, handle data and unloaded
                // modules; when false, they request thread info, process-thread data, indirectly
                // referenced memory and unloaded modules.
                Write(process, file.SafeFileHandle, (Option)(isFull ? Option.WithFullMemory | Option.WithHandleData | Option.WithUnloadedModules : Option.WithThreadInfo | Option.WithProcessThreadData | Option.WithIndirectlyReferencedMemory | Option.WithUnloadedModules), insideException);
            }
            // A zero-length file means the native call wrote nothing, so the file is removed.
            if (File.Exists(fileName) && FileHlp.GetFileSize(fileName) == 0)
            {
                File.Delete(fileName);
            }
        }
    }
}
