// Stand-in for UnityEngine.AudioSource (Unity engine): silent; records how often it was played.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public int PlayCount { get; private set; }

        /// <summary>The sources are silent, so a sound is over as soon as it starts.</summary>
        public bool isPlaying => false;

        public void Play()
        {
            PlayCount++;
        }
    }
}
