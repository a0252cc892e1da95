// Stand-in for the log viewer "LoggingUI" that Logging hands its log to: listens on
// 127.0.0.1:1337 and prints each message it receives ("name|type|payload|params", one a
// connection) as its type and payload. Started through the script LoggingUI (LoggingUI.sh),
// which runs this assembly in a copy of Mono named LoggingUI, so the process has that name. An
// optional argument names a file to print to instead of the console.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

class LoggingUI
{
    static void Main(string[] args)
    {
        TextWriter output = args.Length > 0 ? new StreamWriter(args[0], true) { AutoFlush = true } : Console.Out;
        TcpListener listener = new TcpListener(IPAddress.Loopback, 1337);
        listener.Start();
        output.WriteLine("listening on 127.0.0.1:1337");
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8))
            {
                // name|type|payload|params: the payload may hold "|" itself, the params (file path) not.
                string[] fields = reader.ReadToEnd().Split(new[] { '|' }, 3);
                if (fields.Length < 3)
                    continue;
                int end = fields[2].LastIndexOf('|');
                output.WriteLine(fields[1] + ": " + (end < 0 ? fields[2] : fields[2].Substring(0, end)));
            }
        }
    }
}
