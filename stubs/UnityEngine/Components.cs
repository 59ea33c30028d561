// Stand-in for UnityEngine (Unity engine): built-in components that hold their values (camera, canvas, audio, sprite renderer).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        // The first camera found in the running world.
        public static Camera main
        {
            get
            {
                foreach (GameObject root in Engine.roots.ToArray())
                {
                    Camera c = root.GetComponentInChildren<Camera>();
                    if (c != null)
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    // Nothing sounds: the source only records its state. As in Unity (playOnAwake), a source plays the clip it is given
    // while it is active; a blank clip has no length, so only a looping one goes on playing.
    public sealed class AudioSource : Behaviour
    {
        private bool playing = true;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => playing && loop && clip != null && enabled && gameObject.activeInHierarchy;

        public void Play() => playing = true;

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
        }
    }

    public class Renderer : Component
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
