using System;

namespace FrameRecorder
{
    public class RecordingFailedEventArgs : EventArgs
    {
        private RecordingFailureReason _reason;

        public RecordingFailedEventArgs(RecordingFailureReason reason)
        {
            _reason = reason;
        }

        public RecordingFailureReason Reason
        {
            get { return _reason; }
        }
    }
}
