using UnityEngine;

namespace Fungus
{
    /// <summary>
    /// Interface for objects whose serialized data can be migrated between versions.
    /// </summary>
    internal interface IUpdateable
    {
        /// <summary>
        /// oldVersion is the stored data's version and newVersion the one to migrate to.
        /// </summary>
        void UpdateToVersion(int oldVersion, int newVersion);
    }
}
