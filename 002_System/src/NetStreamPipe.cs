using System.Net;
using System.Net.Sockets;
using System.Text;

namespace System
{
    /// <summary>
    /// Sends one message per connection as "name|type|payload|param1|...". Fields are joined with
    /// "|" without escaping. Example: "App - App|Element|&lt;xml&gt;|C:\App\App.logging".
    /// </summary>
    internal class NetStreamPipe
    {
        /// <summary>
        /// Fixed port on the loopback address. The viewer has to listen on this same port, and
        /// nothing outside the local machine is reached.
        /// </summary>
        int port = 1337;

        IPAddress ipaddress = IPAddress.Loopback;
        public NetStreamPipe()
        {
        }

        /// <summary>
        /// Methode zum senden von Daten an den Server
        /// </summary>
        /// <param name="processassembly">Der Name der Applikation/der Prozessassembly die an den Server weitergeleitet werden soll (Für Zuordnung notwendig)</param>
        /// <param name="type">Die Art des Datenpaketes (vorhandenes Protokoll oder neuer Eintrag)</param>
        /// <param name="stream">Die Daten die verschickt werden</param>
        /// <param name="parameters">Weitere Angaben, die angehängt werden</param>
        public void Send(string processassembly, LogType type, string stream, params string[] parameters)
        {
            // Connect throws a SocketException when nothing listens on the port. It is not caught
            // here, so it reaches the caller of Write.
            using (TcpClient client = new TcpClient())
            {
                // Verbindung
                client.Connect(ipaddress, port);

                // Datenstream holen um zu schreiben
                using (NetworkStream ns = client.GetStream())
                {
                    // Zunächst wird die Nachricht geholt, codiert
                    byte[] sendBytes = Encoding.UTF8.GetBytes(
                        string.Format("{0}|{1}|{2}{3}",
                        processassembly,
                        type,
                        stream,
                        parameters.Length != 0 ? "|" + string.Join("|", parameters) : ""));

                    // Der TCPClient gibt die Daten per ns (Datenstream) weiter
                    ns.Write(sendBytes, 0, sendBytes.Length);

                    // With lingering disabled, Close returns at once and the written data is sent
                    // in the background.
                    client.LingerState = new LingerOption(false, 0);

                    // Erst jetzt wird der Client und damit die Verbindung beendet.
                    client.Close();
                }
            }
        }
    }
}
