// Stand-in for the statistics server that the game reports its playthroughs to: it listens on
// 127.0.0.1 at the port it is given (default 8080), prints the target of each request that arrives
// through the proxy (the full URL) on one line, and answers 200 with an empty body. Nothing else.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class ReportServer
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("report server listening on 127.0.0.1:" + port);
		Serve(listener, Console.WriteLine).Wait();
	}

	public static async Task Serve(TcpListener listener, Action<string> report)
	{
		while (true)
		{
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; } // stopped
			_ = Task.Run(() => Answer(client, report));
		}
	}

	static void Answer(TcpClient client, Action<string> report)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			var reader = new StreamReader(stream, Encoding.ASCII);
			string requestLine = reader.ReadLine();
			for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine()) { }
			if (requestLine != null) report(requestLine.Split(' ')[1]);
			byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
			stream.Write(ok, 0, ok.Length);
		}
	}
}
