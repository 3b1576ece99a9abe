// Plain stand-in, written for this project, of the Unity engine's renderers, audio, particles,
// curves, sprites, UI Image and Text, and inspector attributes. Values are kept; nothing is drawn
// or played. Only the members that the game's scripts call.
using System;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    /// <summary>A blank placeholder image with a name.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        public Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white, endColor = Color.white;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Always false, and Play does nothing in this stub; in Unity, Play starts the clip and
        /// isPlaying is true while it plays.
        /// </summary>
        public bool isPlaying => false;
        public void Play() { }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between keys, held at the first and last key's value outside them.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys.OrderBy(k => k.time).ToArray();

        /// <summary>
        /// Straight lines between keys here; Unity interpolates with the keys' tangents, flat for
        /// keys made from time and value alone, so in-between values differ.
        /// </summary>
        public float Evaluate(float time)
        {
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        public MinMaxCurve rate, forceX, forceY, forceZ;

        public EmissionModule emission => new EmissionModule { system = this };
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule { system = this };

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rate { get => system.rate; set => system.rate = value; }
        }

        public struct ForceOverLifetimeModule
        {
            internal ParticleSystem system;
            public MinMaxCurve x { get => system.forceX; set => system.forceX = value; }
            public MinMaxCurve y { get => system.forceY; set => system.forceY = value; }
            public MinMaxCurve z { get => system.forceZ; set => system.forceZ = value; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Analytics { }
