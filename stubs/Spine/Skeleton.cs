// Stand-in for the Spine runtime's (spine-csharp) Skeleton. The placeholder skeletons have no bones
// or slots, so only the skeleton-wide flip is kept and the setup pose has nothing to reset.
namespace Spine
{
    public class Skeleton
    {
        public bool FlipY { get; set; }

        /// <summary>Resets bones and slots to the setup pose: the placeholder skeleton has none.</summary>
        public void SetToSetupPose() { }
    }
}
