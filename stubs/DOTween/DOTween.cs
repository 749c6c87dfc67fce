// Stand-in for DG.Tweening.DOTween: placeholder, filled by its owner.
namespace DG.Tweening
{
    public static class DOTween
    {
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) { }
    }
}
