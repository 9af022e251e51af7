using Cameras.Settings;

namespace FrameRecorder
{
    /// <summary>
    /// Lets callers obtain a recorder and its state-exposing wrapper without naming concrete types.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// Creates an instance of IFrameRecorder
        /// </summary>
        /// <param name="settings">An instance of the implementation of IRecordingSettings for the IFrameRecorder to use.</param>
        /// <returns>An instance of IFrameRecorder.</returns>
        IFrameRecorder CreateFrameRecorder(IRecordingSettings settings);

        /// <summary>
        /// Creates an instance of IStatefullFrameRecorder
        /// </summary>
        /// <param name="frameRecorder">An instance of IFrameRecorder to wrap.</param>
        /// <returns>An instance of IStatefullFrameRecorder.</returns>
        IStatefullFrameRecorder CreateStatefullFrameRecorder(IFrameRecorder frameRecorder);
    }
}
