using UnityEngine;

namespace KWCore.Stats
{
    /// <summary>
    /// Counts plays, boots and sessions in Core storage. It is made once at launch, which counts
    /// one boot and one session.
    /// </summary>
    public class UseStatsManager
    {
        private const string KEY_PLAYS = "USE_STATS_PLAYS";
        private const string KEY_BOOTS = "USE_STATS_BOOTS";
        private const string KEY_SESSIONS = "USE_STATS_SESSIONS";
        private const string KEY_VERSION = "USE_STATS_VERSION";

        private readonly Umbrella.CoreAccess m_core;
        private readonly bool m_hasBeenUpdated;

        public UseStatsManager(Umbrella.CoreAccess core)
        {
            m_core = core;
            m_core.SetInt(KEY_BOOTS, GetNumberOfBoots() + 1);
            m_core.SetInt(KEY_SESSIONS, GetNumberOfSessions() + 1);

            // Core keeps no strings, so the version goes to PlayerPrefs under Core directly. A
            // first launch has no stored version and is not an update.
            string stored = PlayerPrefs.GetString(KEY_VERSION, "");
            string running = KWCore.Utils.Application.GetApplicationVersion();
            m_hasBeenUpdated = stored != "" && stored != running;
            PlayerPrefs.SetString(KEY_VERSION, running);
        }

        public int GetTotalNumberOfPlays()
        {
            return m_core.GetInt(KEY_PLAYS);
        }

        public void RecordANewPlay()
        {
            m_core.SetInt(KEY_PLAYS, GetTotalNumberOfPlays() + 1);
        }

        public int GetNumberOfBoots()
        {
            return m_core.GetInt(KEY_BOOTS);
        }

        public int GetNumberOfSessions()
        {
            return m_core.GetInt(KEY_SESSIONS);
        }

        /// <summary>
        /// True when the app version stored at the last launch differs from the running one.
        /// </summary>
        public bool GetHasBeenUpdated()
        {
            return m_hasBeenUpdated;
        }
    }
}
