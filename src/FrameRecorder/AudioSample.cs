using System;

namespace FrameRecorder
{
    /// <summary>
    /// Audio sample.
    /// </summary>
    public sealed class AudioSample
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AudioSample" /> class.
        /// </summary>
        /// <param name="buffer">Buffer data.</param>
        /// <param name="timeStamp">TimeStamp of Sample</param>
        /// <param name="bufferLength"> The length of the data in buffer</param>
        public AudioSample(byte[] buffer, DateTime timeStamp, Int32 bufferLength)
        {
            // The buffer is kept by reference, not copied. BufferLength is stored separately from
            // the array, so readers should use it rather than the array's Length to know how many
            // bytes hold data.
            AudioData = buffer;
            TimeStamp = timeStamp;
            BufferLength = bufferLength;
        }
        #endregion

        #region Public API

        /// <summary>
        /// Gets the Audio Data of the sample.
        /// </summary>
        public Byte[] AudioData { get; private set; }

        /// <summary>
        /// Gets the TimeStamp of the sample.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Gets the length of The Data In Buffer.
        /// </summary>
        public Int32 BufferLength { get; private set; }

        #endregion
    }

}
