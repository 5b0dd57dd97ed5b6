// Replacement for the app's server: `dotnet run --project stubs/AppServer -- --port 8080 --data stubs/AppServer/data`.
using System;

namespace AppServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8080;
            string data = System.IO.Path.Combine(AppContext.BaseDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
            }
            var server = new Server(data);
            server.Start(port);
            Console.WriteLine("App server on http://127.0.0.1:" + port + "/ with data " + data + " (Ctrl+C stops)");
            var done = new System.Threading.ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            server.Stop();
        }
    }
}
