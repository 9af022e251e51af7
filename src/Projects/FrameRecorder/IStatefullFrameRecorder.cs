/*
 * A frame recorder that also reports its current state and state changes.
 */
using System;

namespace FrameRecorder
{
    public interface IStatefullFrameRecorder : IFrameRecorder
    {
        RecorderState State
        {
            get;
        }

        event EventHandler<StateChangedEventArgs> StateChanged;
    }
}
