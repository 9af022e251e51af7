/*
 * Events a frame recorder raises when recording starts, completes or fails.
 */
using System;
using System.Drawing.Imaging;

namespace FrameRecorder
{
    public interface IFrameRecorderEvents
    {
        event EventHandler<RecordingStartedEventArgs> RecordingStarted;

        event EventHandler<RecordingCompletedEventArgs> RecordingCompleted;

        event EventHandler<RecordingFailedEventArgs> RecordingFailed;
    }
}
