/*
 * Gives the display text for one EnumStrings key.
 */
namespace LanlaTix
{
    public interface ILocalizationService
    {
        string Get(EnumStrings key);
    }
}
