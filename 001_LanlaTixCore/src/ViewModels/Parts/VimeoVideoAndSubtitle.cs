/*
 * Pairs a video address with a subtitle address. The == and != operators compare both strings by
 * value, so two pairs are equal only when both addresses match, with null equal to null.
 */
namespace LanlaTix.Core.ViewModels.Parts
{
    public struct VimeoVideoAndSubtitle
    {
        public string VideoUrl;
        public string SubtitleUrl;

        public static bool operator ==(VimeoVideoAndSubtitle x, VimeoVideoAndSubtitle y)
        {
            return x.VideoUrl == y.VideoUrl && x.SubtitleUrl == y.SubtitleUrl;
        }

        public static bool operator !=(VimeoVideoAndSubtitle x, VimeoVideoAndSubtitle y)
        {
            return x.VideoUrl != y.VideoUrl || x.SubtitleUrl != y.SubtitleUrl;
        }
    }
}
