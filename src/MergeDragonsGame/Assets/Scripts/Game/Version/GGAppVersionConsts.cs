/*
 * Constants for app-version handling: a local database key, a force-update switch, the version
 * reported in the editor, and store links for Google Play and the App Store.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.Version
{
    public class GGAppVersionConsts
    {
        public const string LOCAL_DB_LIVE_APP_VERSION = "liveAppVersion";
        public const bool FORCE_UPDATE = false;

        public const string EDITOR = "Editor";
        public const string EDITOR_VERSION = "1.11.0";

        public const string GOOGLE_PLAY_LINK = "market://details?id=com.brataren.mergedragons";
        public const string APPLE_STORE_LINK = "itms-apps://itunes.apple.com/app/id1208952944";
    }
}
