/*
 * Passes the path of the file being recorded to RecordingStarted handlers.
 */
using System;

namespace FrameRecorder
{
    public class RecordingStartedEventArgs : EventArgs
    {
        private string _filePath;

        public RecordingStartedEventArgs(string filePath)
        {
            _filePath = filePath;
        }

        public string FilePath
        {
            get { return _filePath; }
        }
    }
}
