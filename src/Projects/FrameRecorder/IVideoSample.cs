/*
 * A video frame paired with its timestamp, both read-only.
 */
using System;
using System.Drawing;

namespace FrameRecorder
{
    public interface IVideoSample
    {
        Image Frame
        {
            get;
        }

        DateTime TimeStamp
        {
            get;
        }
    }
}
