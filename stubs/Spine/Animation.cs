// Stand-in for the Spine runtime's (spine-csharp) Animation, Event and EventData: placeholder
// animations with a length and named events at given times, given by the host through
// SkeletonDataAsset.DefineAnimation (no bones or keys are animated).
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        // Lower case and internal as in Spine: ShieldMediumStateController reads entry.animation.name.
        internal string name;
        internal float duration;
        /// <summary>Events sorted by time.</summary>
        internal readonly List<Event> events = new List<Event>();

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name { get { return name; } }
    }

    public class EventData
    {
        internal EventData(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class Event
    {
        internal readonly float time;

        internal Event(float time, EventData data)
        {
            this.time = time;
            Data = data;
        }

        public EventData Data { get; private set; }
    }
}
