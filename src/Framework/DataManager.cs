/*
 * Parses the records JSON once into Records and keeps a separate list of saved records, each added
 * at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Managers.TMI {
    /// <summary>
    /// The records of the records file, and those saved to the log, each saved once.
    /// </summary>
    public sealed class DataManager {
        [Serializable]
        public sealed class Member {
            public string Title;
            public string Description;
        }

        [Serializable]
        private sealed class RecordsFile {
            public List<Member> Records;
        }

        /// <summary>
        /// JsonUtility cannot read a bare top-level array, so the JSON must be an object holding a
        /// Records array.
        /// </summary>
        public DataManager(string json) => Records = JsonUtility.FromJson<RecordsFile>(json).Records;

        public List<Member> Records { get; }

        public List<Member> SavedLogs { get; } = new List<Member>();

        public bool TryToSaveItemToLog(Member member) {
            if (IsMemberSaved(member)) {
                return false;
            }
            SavedLogs.Add(member);
            return true;
        }

        /// <summary>
        /// Contains compares by reference, because Member keeps the default Equals, so only the
        /// same instance counts as saved.
        /// </summary>
        public bool IsMemberSaved(Member member) => SavedLogs.Contains(member);

        public void ClearSavedLogs() => SavedLogs.Clear();
    }
}
