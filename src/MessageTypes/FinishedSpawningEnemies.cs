using System.Collections.Generic;

namespace MessageTypes
{
    /// <summary>
    /// Message carrying a List of CharacterDataController, shared by reference rather than copied.
    /// </summary>
    public struct FinishedSpawningEnemies
    {
        public List<CharacterDataController> enemies;
    }
}
