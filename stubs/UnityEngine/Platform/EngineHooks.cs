// Not a Unity API: what the frame loop (Host) tells the stand-ins in Physics2D/, Rendering/,
// Audio/ and Platform/ at the end of each frame and on Host.Reset.
namespace UnityEngine
{
    internal static class EngineHooks
    {
        /// <summary>After each frame: key Down/Up flags end; particle systems and audio sources
        /// note whether their objects are active (to restart with playOnAwake when they come back).</summary>
        internal static void EndFrame()
        {
            Input.EndFrame();
            ParticleSystem.SweepActivity();
            AudioSource.SweepActivity();
        }

        /// <summary>Host.Reset: keys released, physics contacts and step bookkeeping forgotten.</summary>
        internal static void Reset()
        {
            Input.ResetAll();
            Physics2D.ResetAll();
        }
    }
}
