// The licence server stand-in (not the real activation server): an HttpListener on 127.0.0.1 that answers every
// request, whatever its method, path, key or body, with 200 and the plain body "verification core error".
// It never accepts a code.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class LicenceServer
{
    private static readonly byte[] Refusal = Encoding.UTF8.GetBytes("verification core error");

    private readonly HttpListener listener;
    private readonly Thread thread;

    public int Port { get; private set; }

    private LicenceServer(int port)
    {
        Port = port;
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true, Name = "LicenceServer" };
        thread.Start();
    }

    /// Starts serving on http://127.0.0.1:{port}/.
    public static LicenceServer Start(int port)
    {
        return new LicenceServer(port);
    }

    public void Stop()
    {
        try { listener.Stop(); listener.Close(); }
        catch (ObjectDisposedException) { }
        thread.Join(2000);
    }

    private void Serve()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            catch (InvalidOperationException) { return; }
            try
            {
                ctx.Request.InputStream.CopyTo(Stream.Null);
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = Refusal.Length;
                ctx.Response.OutputStream.Write(Refusal, 0, Refusal.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; serve the next request.
            }
        }
    }
}
