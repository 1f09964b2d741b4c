// Stand-in for UnityEngine.SceneManagement (Unity isn't available here).
namespace UnityEngine.SceneManagement
{
    /// <summary>Stand-in for Unity's scene manager: DifficultyManager imports this namespace and calls nothing in it.</summary>
    public static class SceneManager { }
}
