/*
 * Carries the RecorderState a recorder has moved into as read-only event data; only code in this
 * assembly can construct it.
 */
namespace FrameRecorder
{
    using System;
    public sealed class StateChangedEventArgs : EventArgs
    {
        private readonly RecorderState newState;

        internal StateChangedEventArgs(RecorderState newState)
        {
            this.newState = newState;
        }

        public RecorderState State
        {
            get { return this.newState; }
        }
    }
}
