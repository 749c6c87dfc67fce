/*
 * Empty message struct: its type alone is the whole signal.
 */
namespace MessageTypes
{
    public struct AllEnemiesDefeated
    {
    }
}
