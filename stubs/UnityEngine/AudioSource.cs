// Stand-in for Unity's AudioSource and AudioClip (UnityEngine): plain, nothing is heard; playback state kept.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length = 1f; // seconds; a placeholder clip lasts 1 s
        internal AudioClip() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0f; }
    }
}
