/*
 * Exposes a recorder's settings and a frames-in-queue limit, both readable and writable.
 */
using System.Drawing.Imaging;
using Cameras.Settings;

namespace FrameRecorder
{
    public interface IFrameRecorderProperties
    {
        IRecordingSettings Settings
        {
            set;
            get;
        }


        int MaxFramesInQueue
        {
            get;
            set;
        }
    }
}
