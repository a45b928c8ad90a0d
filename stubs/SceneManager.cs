// Stand-in for Unity's SceneManager: LoadScene builds a scene with the code that the start registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Each scene's building code, which the start registers.
    public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

    public static void LoadScene(string name)
    {
        foreach (GameObject obj in Object.all.Where(g => !g.kept && g.transform.parent == null).ToList())
        {
            Object.Destroy(obj);
        }
        scenes[name]();
    }
}
