// Stands in for the Spine runtime (Spine): animation state, track entries and animations, timed without a skeleton.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>A named clip; its length is AnimationState.DefaultDuration (no skeleton data is loaded).</summary>
    public class Animation
    {
        private readonly string m_Name;
        private readonly float m_Duration;

        internal Animation(string name, float duration)
        {
            m_Name = name;
            m_Duration = duration;
        }

        public string Name { get { return m_Name; } }
        public float Duration { get { return m_Duration; } }
    }

    /// <summary>One animation playing on a track.</summary>
    public class TrackEntry
    {
        internal int m_Completions;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; private set; }
        public int TrackIndex { get; private set; }
        public bool Loop { get; private set; }
        /// <summary>Seconds played so far.</summary>
        public float TrackTime { get; internal set; }
    }

    /// <summary>
    /// Plays animations on tracks: Complete is raised each time a clip reaches its end (every cycle when looping).
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>Length given to every clip.</summary>
        public static float DefaultDuration = 1f;

        private readonly SortedDictionary<int, TrackEntry> m_Tracks = new SortedDictionary<int, TrackEntry>();

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, new Animation(animationName, DefaultDuration), loop);
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        internal TrackEntry Current(int trackIndex)
        {
            TrackEntry entry;
            return m_Tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }

        internal void ClearTracks()
        {
            m_Tracks.Clear();
        }

        /// <summary>Moves every track dt seconds on and raises Complete for each clip end passed.</summary>
        internal void Update(float dt)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(m_Tracks.Values))
            {
                entry.TrackTime += dt;
                float duration = entry.Animation.Duration;
                while (Current(entry.TrackIndex) == entry && (entry.Loop || entry.m_Completions == 0)
                    && entry.TrackTime >= duration * (entry.m_Completions + 1))
                {
                    entry.m_Completions++;
                    if (Complete != null) Complete(entry);
                    if (duration <= 0f) break;
                }
            }
        }
    }
}
