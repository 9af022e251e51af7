namespace DisposingRecorders
{
    using FrameRecorder;
    using RecorderBase;

    /// <summary>
    /// The recorder state engine class for the <see cref="RecorderState.Disposing"/> state
    /// </summary>
    internal sealed class DisposingRecorder : FrameRecorderBase 
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="DisposingRecorder"/> class.
        /// </summary>
        /// <param name="recorder">The underlying <see cref="IFrameRecorder"/> implementation.</param>
        public DisposingRecorder(IFrameRecorder recorder) 
        {
            this.recorder = recorder;
        }

        /// <inheritdoc />
        public override RecorderState GetCurrentState() 
        {
            return RecorderState.Disposing;
        }
        
        /// <inheritdoc />
        public override void ReleaseRecorder() 
        {
            // Only ReleaseRecorder is overridden here, so every other call in this state,
            // including a second Dispose, throws InvalidOperationException from the base class.
            recorder.Dispose();
        }
    }
}
