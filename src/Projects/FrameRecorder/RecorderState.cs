/*
 * Lists recorder states, from None and Idle through Recording to Disposing.
 */
namespace FrameRecorder
{
    public enum RecorderState
    {
        None,
        Idle,
        Starting,
        Recording,
        Stopping,
        Disposing
    }
}
