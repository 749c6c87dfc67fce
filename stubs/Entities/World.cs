// Stand-in for Unity.Entities.World: placeholder, filled by its owner.
namespace Unity.Entities
{
    public class World
    {
        public static void UpdateSystems() { }
    }
}
