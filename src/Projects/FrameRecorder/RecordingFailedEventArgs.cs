/*
 * Tells event handlers which directory a failed recording targeted and why, as a pair fixed at
 * construction.
 */
using System;

namespace FrameRecorder
{
    public class RecordingFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds a directory, not the full file path carried by the started and completed args.
        /// </summary>
        private string _directoryPath;
        private RecordingFailureReason _reason;

        public RecordingFailedEventArgs(string directoryPath, RecordingFailureReason reason)
        {
            _directoryPath = directoryPath;
            _reason = reason;
        }

        public string DirectoryPath
        {
            get { return _directoryPath; }
        }

        public RecordingFailureReason Reason
        {
            get { return _reason; }
        }
    }
}
