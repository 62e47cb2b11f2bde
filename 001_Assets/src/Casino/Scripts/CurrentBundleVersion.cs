// The bundle version the build stamps into the game.
public static class CurrentBundleVersion
{
    public static readonly string version = "1.0";
}
