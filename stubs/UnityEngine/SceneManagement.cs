// Stand-in for the engine's scene loading, not Unity: see UnityEngine.cs.
using System;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Stand-in only: the start registers one builder a scene, in build order.
    public static Action[] builders;
    internal static int loading = -1;

    // Takes effect at the start of the next frame.
    public static void LoadScene(int sceneBuildIndex) => loading = sceneBuildIndex;
}
