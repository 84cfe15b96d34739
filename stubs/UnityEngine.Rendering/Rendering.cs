// Stand-in for UnityEngine.Rendering and UnityEngine.SocialPlatforms.GameCenter: only their names, which using lines mention.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}
