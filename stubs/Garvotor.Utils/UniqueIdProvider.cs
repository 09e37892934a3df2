// Stand-in for Garvotor.Utils.UniqueId (installation id): only the members this game calls.
using System;
using UnityEngine;

namespace Garvotor.Utils.UniqueId
{
    /// <summary>An id for this installation, generated once and kept in PlayerPrefs.</summary>
    public class UniqueIdProvider
    {
        private const string Key = "unique_id";

        public string Get()
        {
            var id = PlayerPrefs.GetString(Key, string.Empty);
            if (id.Length > 0)
                return id;
            id = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(Key, id);
            PlayerPrefs.Save();
            return id;
        }
    }
}
