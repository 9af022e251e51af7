/*
 * Carries the outcome of a finished recording to event handlers: the file path, the elapsed time
 * and the count of recorded frames, set once in the constructor and read-only afterwards.
 */
using System;

namespace FrameRecorder
{
    public partial class RecordingCompletedEventArgs : EventArgs
    {
        private string _filePath;
        private int _elapsedTime;
        private int _framesRecorded;

        /// <summary>
        /// Values are stored as given, so a null path or a negative count passes through unchanged.
        /// </summary>
        public RecordingCompletedEventArgs(string filePath, int elapsedTime, int framesRecorded)
        {
            _filePath = filePath;
            _elapsedTime = elapsedTime;
            _framesRecorded = framesRecorded;
        }

        public string FilePath
        {
            get { return _filePath; }
        }

        public int ElapsedTime
        {
            get { return _elapsedTime; }
        }

        public int FramesRecorded
        {
            get { return _framesRecorded; }
        }
    }
}
