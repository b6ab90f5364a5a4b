// Stand-in support shared by the SDK stand-ins (no real counterpart): runs their answers and events on the engine's frames, as the real SDKs call back into the game's main loop, and tells them when the engine has started a new run.
using System;
using UnityEngine;

namespace StandIns
{
    internal static class ServiceFrames
    {
        private const string SentinelName = "[services]";

        // An inactive, kept object standing for the current run: Engine.Start destroys it with the
        // rest of the world, which is how a new run is seen.
        private static GameObject _sentinel;
        private static bool _hadSentinel;

        /// <summary>
        /// Raised when the engine has started a new run: the SDK stand-ins drop the listeners and
        /// state of the old run, as a restarted app would.
        /// </summary>
        public static event Action NewWorld;

        /// <summary>
        /// Notices a new run; call before an SDK stand-in takes a listener or changes its state.
        /// </summary>
        public static void Touch()
        {
            // Unity's null: the sentinel is gone when the engine cleared the world.
            if (_sentinel != null)
            {
                return;
            }

            if (_hadSentinel && NewWorld != null)
            {
                NewWorld();
            }

            _sentinel = new GameObject(SentinelName);
            _sentinel.hideFlags = HideFlags.HideAndDontSave;
            _sentinel.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(_sentinel);
            _hadSentinel = true;
        }

        /// <summary>
        /// Runs action on the main thread in the frame that comes frames frames from now (at least
        /// the next one); a new run drops what is still waiting.
        /// </summary>
        public static void Later(int frames, Action action)
        {
            Touch();
            Engine.AfterFrames(Math.Max(1, frames), action);
        }
    }
}
