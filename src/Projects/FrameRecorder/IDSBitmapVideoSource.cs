/*
 * Declares a COM interface, reached through IUnknown, for getting and setting a video source's
 * frame rate, frame dimensions, media subtype and pixel data.
 */
using System;
using System.Runtime;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace FrameRecorder
{
    [ComImport,
     Guid("7309D523-C0E5-4EB3-B134-2C0D718D67E8"), 
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDSBitmapVideoSource
    {
        /// <summary>
        /// PreserveSig makes each method return the raw HRESULT int instead of throwing, so callers
        /// must check it; declaration order fixes the vtable slots.
        /// </summary>
        [PreserveSig]
        int get_FrameRate(ref double frameRate);
        [PreserveSig]
        int put_FrameRate(double frameRate);
        [PreserveSig]
        int get_FrameDimensions(ref int width, ref int height);
        [PreserveSig]
        int put_FrameDimensions(int width, int height);
        [PreserveSig]
        int put_Bitmap(IntPtr pixelData);
        [PreserveSig]
        int get_MediaSubType(ref Guid mediaSubtype);
        [PreserveSig]
        int put_MediaSubType(Guid mediaSubtype);
    }
}
