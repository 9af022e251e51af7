using Cameras.Settings;

namespace FrameRecorder
{
    public class Factory : IFactory
    {
        /// <summary>
        /// Creates an instance of IFrameRecorder
        /// </summary>
        /// <param name="settings">An instance of the implementation of IRecordingSettings for the IFrameRecorder to use.</param>
        /// <returns>An instance of IFrameRecorder.</returns>
        public IFrameRecorder CreateFrameRecorder(IRecordingSettings settings)
        {
            // The concrete recorder type is chosen only here; callers depend only on
            // IFrameRecorder.
            return new FrameRecorderUsingFFmpeg(settings);
        }

        /// <summary>
        /// Creates an instance of IStatefullFrameRecorder
        /// </summary>
        /// <param name="frameRecorder">An instance of IFrameRecorder to wrap.</param>
        /// <returns>An instance of IStatefullFrameRecorder.</returns>
        public IStatefullFrameRecorder CreateStatefullFrameRecorder(IFrameRecorder frameRecorder)
        {
            // A new wrapper is returned on every call, even when the same recorder is passed
            // again.
            return new StatefullFrameRecorder(frameRecorder);
        }
    }
}
