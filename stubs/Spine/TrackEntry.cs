// Stand-in for the Spine runtime's (spine-csharp) TrackEntry: one animation playing on a track of
// an AnimationState.
namespace Spine
{
    public class TrackEntry
    {
        // Lower case and internal as in Spine: ShieldMediumStateController reads entry.animation.name.
        internal Animation animation;
        internal readonly int trackIndex;
        internal readonly bool loop;
        /// <summary>Seconds played so far, already scaled.</summary>
        internal float trackTime;
        /// <summary>False until the first update, whose events include those at time 0.</summary>
        internal bool applied;
        /// <summary>Loops played to their end (Complete fired).</summary>
        internal int loopsDone;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            this.trackIndex = trackIndex;
            this.animation = animation;
            this.loop = loop;
        }

        public Animation Animation { get { return animation; } }
    }
}
