/*
 * Tests SPQUpdater with a local HttpListener and with a real window. WithWindow shows the window,
 * then a WinForms timer closes every other open form every 100 ms, so message boxes the window
 * raises do not hang the test. The window is disposed once the test returns.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace SolroNor.Tests
{
    public class SPQUpdaterTests
    {
        [Fact]
        public void GetApiReturnsTheBodyOfAnAnswerAndOfAnError()
        {
            // A free port keeps runs apart, and HttpListener prefixes must end with a slash.
            string prefix = "http://127.0.0.1:" + LoopbackPort.Free() + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                // The server answers exactly two requests in order, 200 then 404, so the two
                // GetApi calls below must come in that order.
                Task server = Task.Run(() =>
                {
                    Answer(listener.GetContext(), 200, "update details");
                    Answer(listener.GetContext(), 404, "no such update");
                });

                Assert.Equal("update details", SPQUpdater.GetApi((HttpWebRequest)WebRequest.Create(prefix + "update")));
                // A 404 still yields its body as a string instead of an exception.
                Assert.Equal("no such update", SPQUpdater.GetApi((HttpWebRequest)WebRequest.Create(prefix + "missing")));
                // Wait brings up any exception thrown inside the server task.
                server.Wait();
            }
        }

        [Fact]
        public void FailedBackupZipAndDownloadStopTheUpdate()
        {
            WithWindow(window =>
            {
                string root = TempFolder.Create();
                File.WriteAllText(Path.Combine(root, "app.exe.config"), "config");
                string taken = Path.Combine(TempFolder.Create(), "Backup_1.zip");
                // A folder sitting at the zip's path stops CreateZip from writing the file, so it
                // throws ZipException.
                Directory.CreateDirectory(taken);

                Assert.Throws<ZipException>(() => window.CreateZip(root, taken));
                // Any exception type passes here; only the stop of the update is checked.
                Assert.ThrowsAny<Exception>(() => window.StartDownloadingzipfile(root));
            });
        }

        /// <summary>
        /// Opens the updater window as the program does, closing the message boxes it shows, and
        /// closes it after the test.
        /// </summary>
        static void WithWindow(Action<SPQUpdater> test)
        {
            using (var closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // A WinForms timer ticks only while a message loop runs, such as the modal loop of
                // a message box, which is exactly when closing is needed.
                closer.Tick += (sender, e) =>
                {
                    // Copying OpenForms first avoids changing the collection while enumerating it,
                    // since closing a form removes it.
                    foreach (Form form in new ArrayList(Application.OpenForms))
                    {
                        if (!(form is SPQUpdater)) form.Close();
                    }
                };
                closer.Start();
                using (var window = new SPQUpdater())
                {
                    // Show makes the window visible and raises its Load event before the test body
                    // runs.
                    window.Show();
                    test(window);
                }
            }
        }

        static void Answer(HttpListenerContext context, int status, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            // Closing the response sends the status and body to the client.
            context.Response.Close();
        }
    }
}
