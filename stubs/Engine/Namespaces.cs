// Stand-in for engine namespaces the game imports but does not call into: each declares the engine's one type there.
namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}
