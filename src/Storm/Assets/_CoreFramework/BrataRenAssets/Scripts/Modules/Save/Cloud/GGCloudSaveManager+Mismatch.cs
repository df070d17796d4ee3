using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Handed to the caller when local and remote saves conflict. Pass it back to ResolveMismatch;
    /// remoteData is what LoadFromRemote loads.
    /// </summary>
    public class GGCloudSaveMismatch
    {

        /// <summary>
        /// Metadata of local save data
        /// </summary>
        public GGSaveMetaData localMetadata;

        /// <summary>
        /// Metadata of remote save data.
        /// </summary>
        public GGSaveMetaData remoteMetadata;

        /// <summary>
        /// Value of the remote save data
        /// </summary>
        public Dictionary<string, string> remoteData;

        /// <summary>
        /// The declared order does not follow the option numbers in the comments, so compare
        /// members by name, not by integer value.
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// Option 2: Load from facebook save data
            /// </summary>
            LoadFromRemote,

            /// <summary>
            /// Option 3: Override facebook remote save data from local
            /// </summary>
            OverrideRemoteWithLocal,
            /// <summary>
            /// Option 1: Keep local and disconnect
            /// </summary>
            KeepLocalAndDisconnect,
        }
    }
}
