namespace FrameRecorder
{
	/// <summary>
	/// Unknown is zero, so an unset reason reads as Unknown; values are implicit, so inserting
	/// members shifts later numbers.
	/// </summary>
	public enum RecordingFailureReason
	{
        /// <summary>
        /// The frame recorder failed to record the file for unknown reason.
        /// </summary>
        Unknown,

        /// <summary>
        /// The file path is invalid.
        /// </summary>
        InvalidPath,

        /// <summary>
        /// The user running this application doesn't have the privilege to write to the location specified, or it's a readonly file or the file
        /// is already being used by another application or thread for write access.
        /// </summary>
        AccessDenied,

        /// <summary>
        /// The disk where the destination file is to be located doesn't have enough space left to record the file.
        /// </summary>
        SpaceNotAvailable,

        FileAlreadyExist,

        /// <summary>
        /// The destination file resides on a network and an error occured.
        /// </summary>
        NetworkLocationNotAccessable
	}
}
