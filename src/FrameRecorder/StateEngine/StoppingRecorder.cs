namespace StoppingRecorders
{
    using FrameRecorder;
    using RecorderBase;

    /// <summary>
    /// The recorder state class for the <see cref="RecorderState.Stopping"/> state
    /// </summary>
    internal sealed class StoppingRecorder : FrameRecorderBase
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="StoppingRecorder"/> class.
        /// </summary>
        /// <param name="recorder">The underlying <see cref="IFrameRecorder"/> implementation.</param>
        public StoppingRecorder(IFrameRecorder recorder)
        {
            this.recorder = recorder;
        }

        /// <inheritdoc />
        public override RecorderState GetCurrentState()
        {
            return RecorderState.Stopping;
        }
    }
}
