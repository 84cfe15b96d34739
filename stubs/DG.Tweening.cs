// Stand-in for DOTween (DG.Tweening): only `using` lines name it, so the namespace holds one empty marker type.
namespace DG.Tweening
{
    public class DOTween
    {
    }
}
