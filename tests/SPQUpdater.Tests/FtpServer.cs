/*
 * Runs vsftpd in the foreground on a free loopback port, with a generated config that serves one
 * folder to anonymous users without a password. The constructor returns only once the port accepts
 * a TCP connection. Tests build URLs from Address and dispose the server to kill the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace SolroNor.Tests
{
    /// <summary>
    /// Debian's vsftpd on 127.0.0.1, serving one folder to anonymous users, for as long as the test
    /// holds it.
    /// </summary>
    sealed class FtpServer : IDisposable
    {
        readonly Process process;
        public readonly string Address;

        public FtpServer(string folder)
        {
            int port = LoopbackPort.Free();
            // The config's secure_chroot_dir points here, so this folder must exist before vsftpd
            // starts.
            Directory.CreateDirectory("/var/run/vsftpd/empty");
            string config = Path.Combine(TempFolder.Create(), "vsftpd.conf");
            // background=NO keeps vsftpd as the started process so Kill stops it, and pasv_address
            // sends passive data connections to loopback.
            File.WriteAllText(config, string.Join("\n", "listen=YES", "listen_address=127.0.0.1", "listen_port=" + port,
                "anonymous_enable=YES", "anon_root=" + folder, "no_anon_password=YES", "local_enable=NO", "background=NO",
                "seccomp_sandbox=NO", "secure_chroot_dir=/var/run/vsftpd/empty", "pasv_address=127.0.0.1", ""));
            process = Process.Start(new ProcessStartInfo("/usr/sbin/vsftpd", config) { UseShellExecute = false });
            Address = "ftp://127.0.0.1:" + port + "/";
            // Polls up to 51 times with 100 ms pauses, about five seconds, then rethrows the last
            // SocketException.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    if (tries == 50) throw;
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            process.Kill();
            // Waiting makes sure the process has ended before the test goes on.
            process.WaitForExit();
        }
    }
}
