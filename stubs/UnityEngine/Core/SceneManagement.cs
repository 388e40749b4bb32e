// Stand-in for the UnityEngine.SceneManagement namespace: the scripts import it but use nothing from it; scenes are not here.
namespace UnityEngine.SceneManagement
{
    static class SceneManager { }
}
