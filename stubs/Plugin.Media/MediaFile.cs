// Stand-in for the Plugin.Media package: only the MediaFile type (a path plus a stream source).
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        private Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; private set; }

        public Stream GetStream()
        {
            if (streamGetter == null)
                throw new ObjectDisposedException(nameof(MediaFile));
            return streamGetter();
        }

        public void Dispose()
        {
            streamGetter = null;
        }
    }
}
