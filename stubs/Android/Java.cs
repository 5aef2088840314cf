// Stand-in for the Android host: the members of Java.IO and Java.Net that the app calls, over
// .NET's files and HttpClient.
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Java.IO
{
    public class File
    {
        public File(string pathname)
        {
            AbsolutePath = Path.GetFullPath(pathname);
        }

        public string AbsolutePath { get; }
    }

    public class OutputStream
    {
        protected Stream Stream;

        public Task WriteAsync(byte[] buffer, int offset, int count) => Stream.WriteAsync(buffer, offset, count);
        public void Flush() => Stream.Flush();
        public void Close() => Stream.Dispose();
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(string name)
        {
            Stream = System.IO.File.Create(name);
        }
    }

    public class BufferedInputStream
    {
        private readonly Stream _input;

        public BufferedInputStream(Stream input)
        {
            _input = input;
        }

        /// <summary>The count of bytes read, or -1 at the end of the stream.</summary>
        public async Task<int> ReadAsync(byte[] buffer)
        {
            var count = await _input.ReadAsync(buffer, 0, buffer.Length);
            return count == 0 ? -1 : count;
        }

        public void Close() => _input.Dispose();
    }
}

namespace Java.Net
{
    public class URL
    {
        private readonly string _spec;

        public URL(string spec)
        {
            _spec = spec;
        }

        public URLConnection OpenConnection() => new URLConnection(_spec);
    }

    public class URLConnection
    {
        private readonly string _spec;
        private HttpResponseMessage _response;

        public URLConnection(string spec)
        {
            _spec = spec;
        }

        public void Connect() => _response ??= new HttpClient().GetAsync(_spec, HttpCompletionOption.ResponseHeadersRead).Result;

        public Stream InputStream
        {
            get
            {
                Connect();
                // A status outside 2xx throws HttpRequestException in this stub, unlike Java's
                // HttpURLConnection, which throws an IOException such as FileNotFoundException.
                return _response.EnsureSuccessStatusCode().Content.ReadAsStream();
            }
        }
    }
}
