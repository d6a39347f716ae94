/// <summary>
/// シーン名 (ToString()がシーン名、文字列とそのまま比較できる)
/// </summary>
public sealed class SceneName
{
    /// <summary>
    /// Each text must match a scene name in the build, because the implicit string conversion lets
    /// these go straight to SceneLoader's name overloads.
    /// </summary>
    public static readonly SceneName Main = new SceneName("Main");
    public static readonly SceneName Load = new SceneName("Load");
    public static readonly SceneName Game = new SceneName("Game");
    public static readonly SceneName Home = new SceneName("Home");

    private readonly string name;

    private SceneName(string name)
    {
        this.name = name;
    }

    public override string ToString()
    {
        return name;
    }

    /// <summary>
    /// A null SceneName throws NullReferenceException here instead of giving a null string.
    /// </summary>
    public static implicit operator string(SceneName sceneName)
    {
        return sceneName.name;
    }
}
