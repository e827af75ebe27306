using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace SolroNor.Tests
{
    public class SPQUpdaterTests
    {
        [Fact]
        public void GetApiReturnsTheBodyOfAnAnswerAndOfAnError()
        {
            string prefix = "http://127.0.0.1:" + LoopbackPort.Free() + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task server = Task.Run(() =>
                {
                    Answer(listener.GetContext(), 200, "update details");
                    Answer(listener.GetContext(), 404, "no such update");
                });

                Assert.Equal("update details", SPQUpdater.GetApi((HttpWebRequest)WebRequest.Create(prefix + "update")));
                Assert.Equal("no such update", SPQUpdater.GetApi((HttpWebRequest)WebRequest.Create(prefix + "missing")));
                server.Wait();
            }
        }

        static void Answer(HttpListenerContext context, int status, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
