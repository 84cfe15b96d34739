// Stand-in for UnityEngine.WWW: fetches a URL with the runtime's HTTP client; a failed fetch reports its error.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> task;

        public WWW(string url)
        {
            task = client.GetByteArrayAsync(url);
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error
        {
            get
            {
                if (!task.IsCompleted)
                    return null;
                return task.IsFaulted ? (task.Exception.InnerException ?? task.Exception).Message : null;
            }
        }
        public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public void Dispose() { }
    }
}
