// Stand-in for the Plugin.MediaManager package: a player that plays nothing but keeps
// its state and the URL it was asked to play, and reports each change to the host.
using System;
using System.Threading.Tasks;
using MediaManager.Player;

namespace MediaManager.Player
{
    public enum MediaPlayerState
    {
        Stopped,
        Loading,
        Buffering,
        Playing,
        Paused,
        Failed
    }
}

namespace MediaManager
{
    public interface IMediaManager : IDisposable
    {
        MediaPlayerState State { get; }
        string CurrentUrl { get; }
        Task Play(string url);
        Task Stop();
        event EventHandler StateChanged;
    }

    public static class CrossMediaManager
    {
        private static readonly IMediaManager current = new StandInMediaManager();

        public static IMediaManager Current
        {
            get { return current; }
        }
    }

    public class StandInMediaManager : IMediaManager
    {
        public MediaPlayerState State { get; private set; } = MediaPlayerState.Stopped;

        // The URL last passed to Play; null once stopped.
        public string CurrentUrl { get; private set; }

        // Host member: raised after every Play and after a Stop (or Dispose) that stops playback.
        public event EventHandler StateChanged;

        public Task Play(string url)
        {
            CurrentUrl = url;
            State = MediaPlayerState.Playing;
            StateChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        // Stopping a stopped player changes nothing and raises nothing.
        public Task Stop()
        {
            if (State == MediaPlayerState.Stopped)
                return Task.CompletedTask;
            CurrentUrl = null;
            State = MediaPlayerState.Stopped;
            StateChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        // Stops; the player stays usable afterwards.
        public void Dispose()
        {
            Stop();
        }
    }
}
