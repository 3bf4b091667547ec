/*
 * Declares a media player contract with asynchronous play, resume, seek, pause, stop and volume
 * calls, plus flags that tell manual pauses apart from transient ones.
 */
using System;
using System.Threading.Tasks;

namespace LanlaTix.Droid.Views.Activities.Players
{
    public interface IPlayerService
    {
        bool ManuallyPaused { get; set; }
        bool TransientPaused { get; set; }
        bool IsPlaying { get; }
        bool CanResume { get; }
        Task<bool> Play(string videoUrl = null, string subtitleUrl = null);
        Task<bool> Resume();
        Task<bool> Seek(TimeSpan postion);
        Task Pause();
        Task Stop();
        Task SetVolume(float volume);
    }
}
