// Stand-in for the game's settings server: listens on 127.0.0.1 and answers every GET, the proxy
// form "GET http://host/path" included, with the text of one file, printing each request.
// Usage: SettingsServer PORT FILE
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class SettingsServer
{
	public static void Main(string[] args)
	{
		TcpListener listener = Start(int.Parse(args[0]), args[1]);
		Console.WriteLine("settings server on " + listener.LocalEndpoint + ", serving " + args[1]);
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// Starts listening and answers in the background; port 0 takes a free one.
	/// </summary>
	public static TcpListener Start(int port, string file)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Answer(client, file));
			}
		});
		return listener;
	}

	static void Answer(TcpClient client, string file)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string requestLine = reader.ReadLine() ?? "";
			for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
			{
			}
			string status = "200 OK";
			byte[] body = new byte[0];
			if (!requestLine.StartsWith("GET "))
			{
				status = "405 Method Not Allowed";
			}
			else
			{
				body = File.ReadAllBytes(file);
			}
			Console.WriteLine("settings server: " + requestLine + " -> " + status);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " +
				body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}
}
