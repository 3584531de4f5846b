// Stand-in for the Unity engine: WWW, a download from a file path, file:// or http(s):// URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    /// <summary>
    /// Loads a URL in the background; a coroutine can yield it to wait until it is done.
    /// error is null on success.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable {
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly string _url;
        volatile bool _done;
        byte[] _bytes;
        string _error;
        Texture2D _texture;
        static readonly List<Task> _pending = new List<Task>();

        public WWW(string url) {
            _url = url;
            var task = Task.Run(() => Load());
            lock (_pending) _pending.Add(task);
        }

        /// <summary>
        /// Called by the frame loop: frames run faster than real time, so each frame gives the
        /// unfinished loads up to the given time to finish.
        /// </summary>
        internal static void AwaitPending(int milliseconds) {
            Task[] tasks;
            lock (_pending) {
                _pending.RemoveAll(t => t.IsCompleted);
                tasks = _pending.ToArray();
            }
            if (tasks.Length > 0) Task.WaitAll(tasks, milliseconds);
        }

        async Task Load() {
            try {
                if (_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || _url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
                    using (var response = await _http.GetAsync(_url).ConfigureAwait(false)) {
                        _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                } else {
                    var path = _url;
                    if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = new Uri(path).LocalPath;
                    _bytes = await File.ReadAllBytesAsync(path).ConfigureAwait(false);
                }
            } catch (Exception e) {
                _error = e is TaskCanceledException ? "Request timeout" : e.Message;
                if (_bytes == null) _bytes = new byte[0];
            } finally {
                _done = true;
            }
        }

        public bool isDone { get { return _done; } }
        public override bool keepWaiting { get { return !_done; } }

        public string error { get { return _done ? _error : null; } }

        public string text {
            get {
                if (!_done || _bytes == null) return "";
                return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
            }
        }

        /// <summary>The downloaded image as a texture, or null if it is not a PNG or JPEG image.</summary>
        public Texture2D texture {
            get {
                if (!_done || _bytes == null) return null;
                if (_texture == null) {
                    var t = new Texture2D(2, 2);
                    if (t.LoadImage(_bytes)) _texture = t;
                }
                return _texture;
            }
        }

        public void Dispose() { }
    }
}
