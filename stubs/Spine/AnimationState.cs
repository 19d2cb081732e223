// Stand-in for the Spine runtime (Spine.AnimationState, Spine.TrackEntry, Spine.Animation): plays
// named animations on tracks, keeps their time and raises Complete when a one-shot animation
// reaches its end and each time a looping one wraps. The placeholder animations have no
// timelines, so nothing in the skeleton moves.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }

        internal Animation(string name, float duration)
        {
            if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
            Name = name;
            Duration = duration;
        }
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop;
        internal float trackTime;
        internal bool completed;

        public Animation Animation
        {
            get { return animation; }
        }

        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete()
        {
            if (Complete != null) Complete(this);
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly SkeletonData m_data;
        private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();
        private float m_timeScale = 1;

        public float TimeScale
        {
            get { return m_timeScale; }
            set { m_timeScale = value; }
        }

        internal AnimationState(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
            m_data = data;
        }

        // Replaces whatever plays on the track. An unknown name throws, as in Spine.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = m_data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            var entry = new TrackEntry();
            entry.animation = animation;
            entry.loop = loop;
            while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
            m_tracks[trackIndex] = entry;
            return entry;
        }

        // The entry playing on the track (a finished one-shot stays until replaced or cleared),
        // or null.
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < m_tracks.Count) m_tracks[trackIndex] = null;
        }

        public void ClearTracks()
        {
            m_tracks.Clear();
        }

        // Advances every track by delta * TimeScale. A Complete handler may set or clear
        // animations; an entry replaced that way is not advanced further.
        public void Update(float delta)
        {
            delta *= m_timeScale;
            for (int i = 0; i < m_tracks.Count; i++)
            {
                TrackEntry entry = m_tracks[i];
                if (entry == null) continue;
                float last = entry.trackTime;
                entry.trackTime += delta;
                float duration = entry.animation.Duration;
                bool complete;
                if (entry.loop)
                    complete = duration == 0 || Math.Floor(entry.trackTime / duration) > Math.Floor(last / duration);
                else
                    complete = !entry.completed && entry.trackTime >= duration;
                if (complete)
                {
                    entry.completed = true;
                    entry.OnComplete();
                }
            }
        }
    }
}
