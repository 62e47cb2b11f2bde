/// <summary>
/// Creates one LocalBackend on the first request and returns that same instance afterwards;
/// UISettingsKeys exposes read-only string key constants.
/// </summary>
public static class BackendFactory
{
    private static IBackendInterface backendInstance;

    public static IBackendInterface GetBackendInstance()
    {
        if (backendInstance == null)
        {
            backendInstance = new LocalBackend();
        }

        return backendInstance;
    }
}

public class UISettingsKeys
{
    public static readonly string BlobID = "UISettings";
    public static readonly string MusicVolume = "musicVolume";
    public static readonly string SFXVolume = "sfxVolume";
}
