// Stand-in for the Spine runtime's (spine-csharp) AnimationState: tracks that play placeholder
// animations in time. SkeletonAnimation advances it each frame; an entry's events fire when its
// time passes them and Complete fires at the end of each loop (once for a non-looping animation,
// which then holds on its last frame until replaced). Listeners run at once, and an entry replaced
// by a listener fires nothing more.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        // Loops passed in one update beyond this are skipped (a very short looping animation).
        const int MaxLoopsPerUpdate = 1000;

        readonly Func<string, Animation> m_findAnimation;
        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        internal AnimationState(Func<string, Animation> findAnimation)
        {
            m_findAnimation = findAnimation;
            TimeScale = 1f;
        }

        /// <summary>Multiplies the time every track advances by.</summary>
        public float TimeScale { get; set; }

        /// <summary>Plays the named animation on the track at once, replacing what played there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (trackIndex < 0) throw new ArgumentOutOfRangeException("trackIndex", "trackIndex must be >= 0.");
            if (animationName == null) throw new ArgumentNullException("animationName", "animationName cannot be null.");
            TrackEntry entry = new TrackEntry(trackIndex, m_findAnimation(animationName), loop);
            while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
            m_tracks[trackIndex] = entry;
            TrackEntryDelegate start = Start;
            if (start != null) start(entry);
            return entry;
        }

        /// <summary>The entry playing on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        internal void Update(float delta)
        {
            delta *= TimeScale;
            if (delta < 0f) delta = 0f;
            for (int i = 0; i < m_tracks.Count; i++)
            {
                TrackEntry entry = m_tracks[i];
                if (entry != null) Advance(entry, delta);
            }
        }

        bool IsCurrent(TrackEntry entry) { return GetCurrent(entry.trackIndex) == entry; }

        void Advance(TrackEntry entry, float delta)
        {
            bool first = !entry.applied;
            float last = entry.trackTime;
            float now = last + delta;
            entry.applied = true;
            entry.trackTime = now;

            Animation animation = entry.animation;
            float duration = animation.duration;
            if (duration <= 0f)
            {
                // Nothing to play through: its events and one completion on the first update.
                if (first && FireEvents(entry, 0f, last, now, true)) FireComplete(entry);
                return;
            }
            if (!entry.loop)
            {
                if (!FireEvents(entry, 0f, last, Math.Min(now, duration), first)) return;
                if (entry.loopsDone == 0 && now >= duration)
                {
                    entry.loopsDone = 1;
                    FireComplete(entry);
                }
                return;
            }
            for (int loops = 0; loops < MaxLoopsPerUpdate; loops++)
            {
                float cycleStart = entry.loopsDone * duration;
                float cycleEnd = cycleStart + duration;
                if (!FireEvents(entry, cycleStart, last, Math.Min(now, cycleEnd), first)) return;
                if (cycleEnd > now) return;
                entry.loopsDone++;
                if (!FireComplete(entry)) return;
            }
        }

        /// <summary>Fires the events of the entry's animation (started at cycleStart) whose time lies
        /// after last (or at it on the first update) and not after now. False once the entry was
        /// replaced by a listener.</summary>
        bool FireEvents(TrackEntry entry, float cycleStart, float last, float now, bool includeLast)
        {
            foreach (Event e in entry.animation.events)
            {
                float t = cycleStart + e.time;
                if (t > now) break;
                if (t < last || t == last && !includeLast) continue;
                TrackEntryEventDelegate handler = Event;
                if (handler != null) handler(entry, e);
                if (!IsCurrent(entry)) return false;
            }
            return true;
        }

        bool FireComplete(TrackEntry entry)
        {
            TrackEntryDelegate complete = Complete;
            if (complete != null) complete(entry);
            return IsCurrent(entry);
        }
    }
}
