// Stand-in for the DOTween plug-in (not the plug-in).
namespace DG.Tweening
{
    public static class DOTween
    {
        public static int KillAll(bool complete = false) { return 0; }
    }
}
