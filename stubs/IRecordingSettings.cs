// Stand-in for Cameras.Settings.IRecordingSettings from the camera application's settings library,
// which no registry serves: the members the recorder reads. The application implements it.
using System;

namespace Cameras.Settings
{
    /// <summary>
    /// The recording settings that the camera application hands to the recorder.
    /// </summary>
    public interface IRecordingSettings
    {
        /// <summary>Gets the video bit rate in kbit/s.</summary>
        Int32 Bitrate { get; }

        /// <summary>Gets the audio sample rate in Hz.</summary>
        Int32 SampleRate { get; }

        /// <summary>Gets the number of audio channels.</summary>
        Int32 Channels { get; }

        /// <summary>Gets the number of bits of one audio sample.</summary>
        Int32 BitsPerSample { get; }

        /// <summary>Gets whether the recording has an audio track.</summary>
        Boolean IncludeAudio { get; }
    }
}
