using System;
using System.Drawing;

namespace FrameRecorder
{
    /// <summary>
    /// Video sample.
    /// </summary>
    public sealed class VideoSample : IVideoSample
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoSample" /> class.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <param name="timeStamp">TimeStamp of Sample</param>
        public VideoSample(Image frame, DateTime timeStamp)
        {
            Frame = frame;
            TimeStamp = timeStamp;
        }
        #endregion

        #region Public API

        /// <summary>
        /// Gets the Frame of the sample.
        /// </summary>
        public Image Frame { get; private set; }

        /// <summary>
        /// Gets the TimeStamp of the sample.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        #endregion
    }

}
