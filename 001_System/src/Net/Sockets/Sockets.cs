/*
 * Sends typed objects between hosts over TCP, one object per connection. NetPipe listens on the
 * local host's first IPv4 address, and Send and BroadCast connect to the same port on the target
 * host. They write one UTF-8 text of the form assembly||sent time||XML of the object||sender host,
 * then close. The receiver reads until the sender closes, rebuilds the object with NetPipeData and
 * raises DataReceived. Errors while sending or reading go to ErrorInterception.
 */
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EventArgs = System.EventArgs;

namespace System.Net.Sockets
{
    public class NetPipe<T>
    {
        /// <summary>
        /// Captured by Start. When set, DataReceived is posted to it; otherwise the event is raised
        /// on the pool thread that read the message.
        /// </summary>
        SynchronizationContext synccontext;

        public event EventHandler<NetPipeEventArgs<T>> DataReceived;

        public event EventHandler<ErrorEventArgs> ErrorInterception;

        TcpListener listener;

        #region "Properties"

        public int Port
        {
            get
            {
                return _port;
            }
        }

        #endregion

        #region "Constructor"

        /// <summary>
        /// Binds to the first IPv4 address DNS returns for this machine's name, not to every
        /// interface. Send connects to this same port on the other host.
        /// </summary>
        public NetPipe(int port)
        {
            _port = port;
            listener = new TcpListener(GetIP(Dns.GetHostName()), port);
            listener.ExclusiveAddressUse = false;
        }

        #endregion

        #region "Methods"

        bool listen = true;
        int _port = 0;



        IPAddress GetIP(string hostname)
        {
            return Dns.GetHostEntry(hostname).AddressList.Where(addr => addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).First();
        }

        /// <summary>
        /// Async void, so it returns to the caller at the first await and keeps accepting in the
        /// background. If the listener fails to start, the error is printed to the console and no
        /// loop runs.
        /// </summary>
        public async void Start()
        {
            synccontext = SynchronizationContext.Current;
            try
            {
                listener.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return;
            }

            listen = true;
            while (listen)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (InvalidOperationException) when (!listen)
                {
                    // Stop closes the listener while (or just before) it waits for a client.
                    return;
                }
                // Not awaited, so the next client is accepted while this one is still read.
                _ = Task.Run(() =>
                {
                    try
                    {
                        StringBuilder messageBuilder = new StringBuilder();
                        using (NetworkStream networkstream = client.GetStream())
                        {
                            byte[] readBuffer = new byte[1024];
                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                            {
                                int readCount;
                                // A message ends only when the sender closes its side and Read
                                // returns 0, so a sender that keeps the connection open holds this
                                // task.
                                while ((readCount = networkstream.Read(readBuffer, 0, readBuffer.Length)) > 0 && listener != null)
                                {
                                    ms.WriteAsync(readBuffer, 0, readCount);
                                }
                                messageBuilder.Append(Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length));
                                // Read here, so a message that cannot be read reaches ErrorInterception.
                                var data = messageBuilder.Length > 0 ? new NetPipeData<T>(messageBuilder.ToString()) : null;

                                if (messageBuilder.Length > 0)
                                    if (synccontext != null)
                                        synccontext.Post(s =>
                                        {
                                            DataReceived?.Invoke(this, new NetPipeEventArgs<T>(data));
                                        }
                                        , null);
                                    else
                                        DataReceived?.Invoke(this, new NetPipeEventArgs<T>(data));

                                readBuffer = new byte[0];
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Raised on the pool thread, not posted to the captured context, and this
                        // includes messages that fail to parse.
                        ErrorInterception?.Invoke(this, new ErrorEventArgs(ex));
                    }
                });
            }
        }

        /// <summary>
        /// listen is cleared before the listener stops, so the accept that then fails matches the
        /// filter in Start and ends the loop quietly.
        /// </summary>
        public void Stop()
        {
            listen = false;
            listener.Stop();
        }

        /// <summary>
        /// Connects to the IPv4 address of host on this instance's port and writes one message, and
        /// closing the connection marks the end of the message for the receiver. Failures,
        /// including DNS errors, go to ErrorInterception.
        /// </summary>
        public async void Send(string host, T data)
        {
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    await client.ConnectAsync(GetIP(host), _port);
                    using (NetworkStream networkstream = client.GetStream())
                    {
                        var bytesToSend = Encoding.UTF8.GetBytes(new NetPipeData<T>(Assembly.GetExecutingAssembly(), data, Dns.GetHostName()).ToString());
                        await networkstream.WriteAsync(bytesToSend, 0, bytesToSend.Length);
                        client.LingerState = new LingerOption(false, 0);
                        client.Close();
                    }
                }
                catch (Exception ex)
                {
                    ErrorInterception?.Invoke(this, new ErrorEventArgs(ex));
                }
            }
        }

        /// <summary>
        /// Sends the same data to each host in turn, skipping a host whose name equals this
        /// machine's name. A failure for one host is reported, and the loop goes on to the next.
        /// </summary>
        public async void BroadCast(T data, params string[] hosts)
        {
            foreach (string host in (from host in hosts where host != Dns.GetHostName() select host))
            {
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        await client.ConnectAsync(GetIP(host), _port);
                        Console.WriteLine(host);
                        using (NetworkStream networkstream = client.GetStream())
                        {
                            var bytesToSend = Encoding.UTF8.GetBytes(new NetPipeData<T>(Assembly.GetExecutingAssembly(), data, Dns.GetHostName()).ToString());
                            await networkstream.WriteAsync(bytesToSend, 0, bytesToSend.Length);
                            client.LingerState = new LingerOption(false, 0);
                        }
                        client.Close();
                    }
                }
                catch (Exception ex)
                {
                    ErrorInterception?.Invoke(this, new ErrorEventArgs(ex));
                }
            }
        }

        #endregion
    }

    #region "EventHandler"

    [Serializable]
    public class NetPipeData<T>
    {
        /// <summary>
        /// Field separator of the wire text. No field, including the XML of Data, may contain it,
        /// or the split in the receiving constructor shifts the fields.
        /// </summary>
        private const string SerializeMarkup = "||";

        public int Length { get; set; }

        public string CurrentAssembly { get; set; }

        public DateTime SentTimeStamp { get; set; }

        public DateTime ReceivedTimeStamp { get; set; }

        public string Host { get; set; }

        public T Data { get; set; }

        public object[] Parameters { get; set; }

        string streamstring = "";

        /// <summary>
        /// Parses received text by splitting on the separator, dropping empty entries and reading
        /// fields by position 0 to 3. SentTimeStamp is parsed with the current culture, so sender
        /// and receiver need compatible date formats. ReceivedTimeStamp is the local time of
        /// parsing.
        /// </summary>
        public NetPipeData(string stream)
        {
            string[] streamArray = stream.Split(new[] { SerializeMarkup }, StringSplitOptions.RemoveEmptyEntries);

            Length = stream.Length;
            CurrentAssembly = streamArray[0];
            SentTimeStamp = DateTime.Parse(streamArray[1]);
            ReceivedTimeStamp = DateTime.Now;
            Data = DeserializeObject(streamArray[2]);
            Host = streamArray[3];
        }

        /// <summary>
        /// Builds an outgoing message and its wire text at once. Data must not be null, since its
        /// runtime type chooses the XML serializer.
        /// </summary>
        public NetPipeData(Assembly assembly, T data, string host)
        {
            CurrentAssembly = assembly.GetName().Name;
            SentTimeStamp = DateTime.Now;
            ReceivedTimeStamp = new DateTime();
            Data = data;
            Host = host;
            streamstring = $"{CurrentAssembly}{SerializeMarkup}{SentTimeStamp}{SerializeMarkup}{SerializeObject(Data)}{SerializeMarkup}{host}";
        }

        /// <summary>
        /// Declared without override, so only calls through a NetPipeData&lt;T&gt; reference return
        /// the wire text. An instance built from received text returns an empty string.
        /// </summary>
        public string ToString()
        {
            return streamstring;
        }

        private string SerializeObject(T toSerialize)
        {
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(toSerialize.GetType());

            using (System.IO.StringWriter textWriter = new System.IO.StringWriter())
            {
                xmlSerializer.Serialize(textWriter, toSerialize);
                return textWriter.ToString();
            }
        }

        private T DeserializeObject(string data)
        {
            // Reads with a serializer for T, so the sent object must produce XML that T's
            // serializer accepts.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (System.IO.TextReader reader = new System.IO.StringReader(data))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }

    public class ErrorEventArgs
    {
        public Exception Ex { get; set; }

        public ErrorEventArgs(Exception ex)
        {
            Ex = ex;
        }
    }

    public class NetPipeEventArgs<T>
    {

        public int Length { get; set; }

        public string CurrentAssembly { get; set; }

        public DateTime SentTimeStamp { get; set; }

        public DateTime ReceivedTimeStamp { get; set; }

        public T Data { get; set; }

        public string Host { get; set; }

        public object[] Parameters { get; set; }

        /// <summary>
        /// Copies the parsed fields, so handlers get the data without the wire text.
        /// </summary>
        public NetPipeEventArgs(NetPipeData<T> netpipedata)
        {
            Length = netpipedata.Length;
            CurrentAssembly = netpipedata.CurrentAssembly;
            SentTimeStamp = netpipedata.SentTimeStamp;
            ReceivedTimeStamp = netpipedata.ReceivedTimeStamp;
            Data = netpipedata.Data;
            Host = netpipedata.Host;
            Parameters = netpipedata.Parameters;
        }
    }

    #endregion
}
