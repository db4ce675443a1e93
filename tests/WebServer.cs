/*
 * Test HTTP server that answers each request from a path-to-body dictionary. The constructor takes
 * a free loopback port, starts an HttpListener on it and runs Serve in the background. Serve
 * answers requests until Dispose closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace FenneVo.Tests {
    /// <summary>
    /// web root on 127.0.0.1 answering each path from the given bodies, 404 for others
    /// </summary>
    class WebServer : IDisposable {
        public readonly string RootURL;
        HttpListener listener;
        Dictionary<string, byte[]> bodies;

        public WebServer(Dictionary<string, byte[]> iBodies) {
            bodies = iBodies;
            RootURL = GetFreeRootURL();
            listener = new HttpListener();
            listener.Prefixes.Add(RootURL);
            listener.Start();
            // Serve is not awaited and keeps running on the thread pool until the listener is
            // closed.
            Task.Run(Serve);
        }

        // root URL at a loopback port that nothing listens on
        public static string GetFreeRootURL() {
            // Port 0 makes the OS assign a free port, which is read back and then released.
            TcpListener mProbe = new TcpListener(IPAddress.Loopback, 0);
            mProbe.Start();
            int mPort = ((IPEndPoint)mProbe.LocalEndpoint).Port;
            mProbe.Stop();
            return String.Format("http://127.0.0.1:{0}/", mPort);
        }

        async Task Serve() {
            while (true) {
                HttpListenerContext mContext;
                // Closing the listener in Dispose makes the pending GetContextAsync throw, and any
                // exception ends the loop.
                try {
                    mContext = await listener.GetContextAsync();
                } catch {
                    return; // listener closed
                }
                byte[] mBody;
                // Keys have no leading slash, so "/bin/app.json" looks up "bin/app.json".
                if (!bodies.TryGetValue(mContext.Request.Url.AbsolutePath.TrimStart('/'), out mBody)) {
                    mContext.Response.StatusCode = 404;
                    mBody = new byte[0];
                }
                mContext.Response.Close(mBody, false);
            }
        } // Serve

        public void Dispose() {
            listener.Close();
        }
    }
}
