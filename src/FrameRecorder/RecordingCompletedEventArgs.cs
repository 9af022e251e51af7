namespace FrameRecorder 
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="IFrameRecorder.RecordingCompleted"/> event
    /// </summary>
    public sealed partial class RecordingCompletedEventArgs : EventArgs 
    {
        /// <summary>
        /// The name of the recording file
        /// </summary>
        public string RecordingFileName { get; private set; }
        
        /// <summary>
        /// The time the recording started
        /// </summary>
        public DateTime StartTime { get; private set; }
        
        /// <summary>
        /// The time the recording stopped
        /// </summary>
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// Initialises a new instance of the <see cref="RecordingCompletedEventArgs"/> class,
        /// </summary>
        /// <param name="recordingFileName">The name of the recording file</param>
        /// <param name="startTime">The time the recording started</param>
        /// <param name="endTime">The time the recording stopped</param>
        public RecordingCompletedEventArgs(string recordingFileName, DateTime startTime, DateTime endTime) 
        {
            // Stored as given, with no checks; the file name may be null, as when a recording
            // stops before any frame. FilePath, ElapsedTime and FramesRecorded stay null and zero
            // here.
            RecordingFileName   = recordingFileName;
            StartTime           = startTime;
            EndTime             = endTime;
        }
    }
}
