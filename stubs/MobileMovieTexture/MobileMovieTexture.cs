// Stands in for MobileMovieTexture (MMT): a video clock that plays, pauses, seeks and raises onFinished at the end; decodes and draws nothing.
using UnityEngine;

namespace MMT
{
    public class MobileMovieTexture : MonoBehaviour
    {
        public delegate void OnFinished(MobileMovieTexture sender);
        public event OnFinished onFinished;

        // No decoder to scan the file: every clip lasts this long.
        public const double ClipDuration = 10.0;

        public string Path;
        public bool PlayAutomatically = true, ScanDuration, SeekKeyFrame;
        public int LoopCount = -1;
        public bool pause;
        public double playPosition;
        Material material;
        public bool isPlaying { get; private set; }
        public double duration { get { return ClipDuration; } }

        void Start() { if (PlayAutomatically) Play(); }

        public void Play() { playPosition = 0; pause = false; isPlaying = true; }
        public void Stop() { isPlaying = false; playPosition = 0; }
        public void SetTextures(Material m) { material = m; }
        public void RemoveTextures(Material m) { if (material == m) material = null; }

        void Update()
        {
            if (!isPlaying || pause) return;
            playPosition += Time.deltaTime;
            if (playPosition < duration) return;
            if (LoopCount != 0)
            {
                if (LoopCount > 0) LoopCount--;
                playPosition = 0;
                return;
            }
            playPosition = duration;
            isPlaying = false;
            if (onFinished != null) onFinished(this);
        }
    }
}
