// Stand-in for the Discord Game SDK (Discord): the activity and the activity manager, which keeps
// the activity that was sent, so that the host can read it, and calls back with a result.
namespace Discord
{
    public enum Result
    {
        Ok
    }

    public struct ActivityAssets
    {
        public string LargeText;
        public string SmallText;
    }

    public struct Activity
    {
        public string Details;
        public string State;
        public ActivityAssets Assets;
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);

        /// <summary>
        /// Not part of the SDK: the last activity sent.
        /// </summary>
        public Activity? SentActivity { get; private set; }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            SentActivity = activity;
            callback(Result.Ok);
        }
    }
}
