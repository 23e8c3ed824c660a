/*
 * Tests the asynchronous and synchronous HTTP clients, HttpNetAsync and HttpNetSync, against a
 * local HttpListener that prints each request it gets and answers with an encrypted {"code":0}.
 * FreeUrl finds an unused loopback port, which serves both the listener and as an unreachable
 * target, since nothing listens on it. The clients run inside a game session through game.Invoke,
 * and the tests check the printed lines. The expected bodies are built by encrypting the same JSON
 * with the same key, so the checks rely on RijndaelMgr.Encrypt128 giving the same output for the
 * same input.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class NetTests
    {
        /// <summary>
        /// Shared by the clients and the collector, so both sides encrypt the same way and the
        /// expected bodies can be computed in the test.
        /// </summary>
        private const string Key = "0123456789abcdef";
        private const string Events = "{\"events\":[{\"action\":\"login\"}]}";
        private const string Again = "{\"events\":[{\"action\":\"logout\"}]}";

        internal static string FreeUrl()
        {
            // Port 0 lets the system choose a free port. The probe is stopped at once, so the port
            // is free again for the listener, or is left closed when the URL is used as an
            // unreachable target.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// The event server on 127.0.0.1: prints each request and answers it with an encrypted JSON body.
        /// </summary>
        private static string Collector()
        {
            string url = FreeUrl();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // A background thread, so the endless accept loop does not keep the process alive once
            // the tests finish.
            new Thread(() =>
            {
                while (true)
                {
                    // Blocks until the next request arrives; requests are handled one at a time,
                    // in the order they arrive.
                    HttpListenerContext context = listener.GetContext();
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    Console.WriteLine("collector <- " + context.Request.HttpMethod + " " + context.Request.ContentType + " " + body);
                    // The reply is the encrypted text sent as ASCII bytes, whatever the request
                    // contained.
                    byte[] answer = Encoding.ASCII.GetBytes(RijndaelMgr.Encrypt128("{\"code\":0}", Key));
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return url;
        }

        [Fact]
        public void EventUploadPostsEncryptedEventsCallsBackAndQuits()
        {
            // In a game's own domain, so the proxy set below stays there.
            using (var game = GameSession.Start())
            {
                // UploadEvents prints everything it sees, and the asserts below read its output.
                string output = game.Invoke(typeof(NetTests), nameof(UploadEvents));
                // Both queued events go out in one round (their requests may reach the server in either order), each 200 called back true.
                Assert.Contains("collector <- POST application/json " + RijndaelMgr.Encrypt128(Events, Key), output);
                // Each request prints its method, content type and encrypted body on one line, so
                // one Contains check covers all three.
                Assert.Contains("collector <- POST application/json " + RijndaelMgr.Encrypt128(Again, Key), output);
                Assert.Contains("answered True", output);
                Assert.Contains("queued while posting True", output);
                Assert.Contains("unreachable False", output);
                Assert.Contains("posting thread ended True", output);
            }
        }

        internal static void UploadEvents()
        {
            // The schema report's fixed URL goes to a closed port on 127.0.0.1 instead of leaving the machine.
            WebRequest.DefaultWebProxy = new WebProxy(FreeUrl(), true);
            // The count is 4: two callbacks for the collector's two messages, plus two for the
            // unreachable client, one for Events and one for the Again queued during its first
            // callback.
            var called = new CountdownEvent(4);
            // The collector's URL answers 200, so each of its callbacks prints "answered True".
            var net = new HttpNetAsync(Collector(), Key, ok => { Console.WriteLine("answered " + ok); called.Signal(); });
            net.SetContentType("application/json");
            net.SendMessage(Events);
            net.SendMessage(Again);
            // Declared before it is assigned, so the callback below can refer to the client being
            // built.
            HttpNetAsync lost = null;
            int calls = 0;
            lost = new HttpNetAsync(FreeUrl(), Key, ok =>
            {
                // Called back from the posting thread: another thread can queue a message meanwhile.
                if (calls++ == 0)
                {
                    // SendMessage is called from a fresh thread while the posting thread is still
                    // inside this callback; Join(2000) being true shows that the call returned
                    // without waiting for the callback to finish.
                    var queue = new Thread(() => lost.SendMessage(Again));
                    queue.Start();
                    Console.WriteLine("queued while posting " + queue.Join(2000));
                }
                Console.WriteLine("unreachable " + ok);
                called.Signal();
            });
            // Nothing listens on this URL, so every post fails and calls back false.
            lost.SendMessage(Events);
            // Bounded at 15 s, so an untaken callback delays the test rather than hanging it.
            called.Wait(15000);
            // Reads the private posting thread by reflection before the quit, so it can be joined
            // afterwards.
            var post = (Thread)typeof(HttpNetAsync).GetField("m_post", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(net);
            net.OnQuit();
            lost.OnQuit();
            // It ends once the 10-second wait it may have just begun is over.
            Console.WriteLine("posting thread ended " + post.Join(12000));
        }

        [Fact]
        public void SyncPostCallsBackTrueOn200AndFalseWhenUnreachable()
        {
            using (var game = GameSession.Start())
            {
                string output = game.Invoke(typeof(NetTests), nameof(PostSync));
                // Polls up to 300 times, sleeping 20 ms and running a 0.1 s wait each time, and
                // adds the output each time, until both callbacks have printed.
                for (int i = 0; i < 300 && !(output.Contains("sync True") && output.Contains("unreachable False")); i++)
                {
                    Thread.Sleep(20);
                    output += game.Run("wait 0.1");
                }
                // The first request's body must reach the collector encrypted, with the content
                // type that was set.
                Assert.Contains("collector <- POST application/json " + RijndaelMgr.Encrypt128(Events, Key), output);
                Assert.Contains("sync True", output);
                Assert.Contains("unreachable False", output);
                // A second Post on the same instance sends a request of its own.
                for (int i = 0; i < 300 && !output.Contains("again "); i++)
                {
                    Thread.Sleep(20);
                    output += game.Run("wait 0.1");
                }
                Assert.Contains("collector <- POST application/json " + RijndaelMgr.Encrypt128(Again, Key), output);
                Assert.Contains("again True", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        internal static void PostSync()
        {
            // The second Post is made from inside the first one's callback, so it tests reuse of
            // the same instance after a completed request.
            var sync = new HttpNetSync(Collector(), Key);
            sync.SetContentType("application/json");
            sync.Post(Events, ok =>
            {
                Console.WriteLine("sync " + ok);
                sync.Post(Again, again => Console.WriteLine("again " + again));
            });
            // A separate instance aimed at a closed port, whose callback must report false.
            new HttpNetSync(FreeUrl(), Key).Post(Events, ok => Console.WriteLine("unreachable " + ok));
        }
    }
}
