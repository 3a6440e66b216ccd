// Stand-in for Unity's engine: plain holders of state for sound, light, camera, particles and sprites.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        private bool paused;

        /// <summary>
        /// These methods only change the two flags and play no sound, unlike Unity, which plays the
        /// clip.
        /// </summary>
        public void Play() => (isPlaying, paused) = (true, false);
        public void Pause() => (isPlaying, paused) = (false, isPlaying || paused);
        public void UnPause() => (isPlaying, paused) = (isPlaying || paused, false);
        public void Stop() => (isPlaying, paused) = (false, false);
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        // The active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.GetComponent<Camera>() is Camera camera && camera.enabled) return camera;
                return null;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled { get => enabledState; set => enabledState = value; }
    }
}
