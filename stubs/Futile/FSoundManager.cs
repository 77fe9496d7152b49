// Stand-in for the Futile 2D renderer (FSoundManager): plain replacement; sounds are never heard.
public class FSoundManager
{
    static bool _isMuted;

    public static bool isMuted { get { return _isMuted; } set { _isMuted = value; } }

    public static void PlaySound(string resourceName)
    {
        PlaySound(resourceName, 1f);
    }

    public static void PlaySound(string resourceName, float volume)
    {
    }
}
