// Stand-in for UnityEngine.Physics2D: placeholder, filled by its owner.
namespace UnityEngine
{
    public static class Physics2D
    {
        public static void Simulate(float step) { }
    }
}
