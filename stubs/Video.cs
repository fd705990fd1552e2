// Stand-in for Unity's video player (UnityEngine.Video): Prepare reads the file at url on the next
// frame and raises prepareCompleted, or errorReceived when there is no such file; Play starts it.
using System.Collections;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }

    public class VideoPlayer : Component
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;

        public event ErrorEventHandler errorReceived;

        public VideoSource source { get; set; }

        public string url { get; set; }

        public bool isPlaying { get; private set; }

        public void Prepare()
        {
            EngineLoop.Start(this, PrepareOnNextFrame(url));
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        private IEnumerator PrepareOnNextFrame(string path)
        {
            yield return null;

            if (File.Exists(path))
                prepareCompleted?.Invoke(this);
            else
                errorReceived?.Invoke(this, "Cannot read file " + path);
        }
    }
}
