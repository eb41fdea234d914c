// Stand-in for the game's Localization: the game's word lists aren't here, so text passes through
// unchanged.
public class Localization
{
    public static Localization instance { get; } = new();

    public string Localize(string text)
    {
        return text;
    }
}
