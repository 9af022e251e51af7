namespace StateChangingEvents
{
    using System;
    using RecorderBase;

    /// <summary>
    /// Provides data for a recorder state change
    /// </summary>
    internal sealed class StateChangingEventArgs : EventArgs
    {
        /// <summary>
        /// The recorder state that becomes active
        /// </summary>
        private readonly FrameRecorderBase recorder;

        /// <summary>
        /// Initialises a new instance of the <see cref="StateChangingEventArgs"/> class.
        /// </summary>
        /// <param name="recorder">The recorder state that becomes active.</param>
        public StateChangingEventArgs(FrameRecorderBase recorder)
        {
            // This holds the next state object itself, not an enum, so a handler can take it from
            // GetRecorder and route later calls to it.
            this.recorder = recorder;
        }

        /// <summary>
        /// Gets the recorder state that becomes active
        /// </summary>
        /// <returns>The new recorder state.</returns>
        public FrameRecorderBase GetRecorder()
        {
            return this.recorder;
        }
    }
}
