/*
 * Receives raw UTF-8 text over TCP on a given address and port, one text per connection, and
 * raises it as DataReceived. The listener starts in the constructor, and Start runs the accept
 * loop. Each connection is read on a pool thread until the sender closes it, then posted to the
 * synchronization context captured at construction. Errors are shown in a message box.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace System.Net.Sockets
{
    public class NetStreamPipe
    {
        TcpListener socket;

        System.Threading.SynchronizationContext synccontext;

        int _port;

        public event EventHandler<ReceiveDateEventArgs> DataReceived;

        /// <summary>
        /// Setting Port only changes the stored number; the listener stays bound to the port given
        /// to the constructor.
        /// </summary>
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        bool _running;

        /// <summary>
        /// Setting this to false ends the accept loop only after the next client arrives, because
        /// the loop checks it only between accepts.
        /// </summary>
        public bool Running
        {
            get
            {
                return _running;
            }
            set
            {
                _running = value;
            }
        }

        /// <summary>
        /// With no current context, a plain SynchronizationContext is used, and its Post queues the
        /// handler to the thread pool. The listener starts here, so the port is taken as soon as
        /// the object exists, before Start is called.
        /// </summary>
        public NetStreamPipe(string ipadress, int port)
        {
            this.synccontext = System.Threading.SynchronizationContext.Current;
            if (this.synccontext == null)
            {
                this.synccontext = new System.Threading.SynchronizationContext();
            }
            _port = port;

            socket = new TcpListener(IPAddress.Parse(ipadress), port);
            if (socket.Server.Connected)
                socket.Stop();
            socket.Start();

        }

        public async void Start()
        {
            try
            {
                _running = true;
                while (_running)
                {
                    var client = await socket.AcceptTcpClientAsync();
                    // Not awaited, so the next client is accepted while this one is still read.
                    _ = Task.Run(() =>
                    {
                        #region Accept data

                        try
                        {

                            StringBuilder datastream = new StringBuilder();
                            using (NetworkStream stream = client.GetStream())
                            {
                                byte[] readBuffer = new byte[1024];
                                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                                {
                                    int readCount;
                                    // Reading ends when the sender closes the connection and Read
                                    // returns 0.
                                    while ((readCount = stream.Read(readBuffer, 0, readBuffer.Length)) > 0 && socket != null)
                                    {
                                        ms.WriteAsync(readBuffer, 0, readCount);
                                    }
                                    datastream.Append(Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length));
                                    if (datastream.Length > 0)
                                        synccontext.Post(s =>
                                        {
                                            // datastream is read when the posted handler runs,
                                            // which is after reading has finished.
                                            DataReceived?.Invoke(this, new ReceiveDateEventArgs(data: datastream.ToString()));
                                        }
                                        , null);
                                    readBuffer = new byte[0];
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }
                        #endregion


                    });

                }
            }
            catch (SocketException ex)
            {
                MessageBox.Show(ex.ToString());
            }
            catch (InvalidOperationException)
            {
                // Stop closes the listener while (or just before) it waits for a client.
            }
        }

        /// <summary>
        /// The listener stops first, so the pending accept in Start fails and ends the loop;
        /// clearing _running alone would wait for another client.
        /// </summary>
        public void Stop()
        {
            socket.Stop();
            _running = false;
        }
    }

    #region "Eventargs"
    public class ReceiveDateEventArgs : EventArgs
    {
        public string Data { get; }

        public ReceiveDateEventArgs(string data)
        {
            this.Data = data;
        }
    }
    #endregion
}
