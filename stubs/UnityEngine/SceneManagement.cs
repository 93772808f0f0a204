// Stand-in for Unity's SceneManager: a load takes place at the end of the frame (Engine.Frame).
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // The scenes in build order, handed in by whoever starts the game.
    public static System.Action[] scenes;
    public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
}
