// The "Home" scene's contents (the scene file is not here).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Home: HomeManager and all that it points to.</summary>
    static void HomeScene()
    {
        Build.Activate();
    }
}
