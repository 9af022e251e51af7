/*
 * Joins the recorder's properties, events and methods into one disposable contract.
 */
using System;
using Cameras.Settings;

namespace FrameRecorder
{
    public interface IFrameRecorder : IFrameRecorderProperties, IFrameRecorderEvents, IFrameRecorderMethods, IDisposable
    {
    }
}
