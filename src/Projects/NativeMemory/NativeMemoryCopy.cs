/*
 * Imports two native routines that copy raw bytes between unmanaged pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace NativeMemory
{
    internal static class NativeMemoryCopy
    {
        /// <summary>
        /// RtlMoveMemory allows overlapping regions; memcpy, called with cdecl, does not.
        /// </summary>
        [DllImport("Kernel32.dll")]
        internal static extern void RtlMoveMemory(IntPtr dest, IntPtr src, [MarshalAs(UnmanagedType.U4)]Int32 count);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr memcpy(IntPtr dest, IntPtr src, UIntPtr count);
    }
}
