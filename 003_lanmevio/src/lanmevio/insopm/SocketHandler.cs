using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;


namespace lanmevio.insopm {
    /// <summary>
    /// Wraps one host and port and hands each send to StaticSocketHandler, which does the actual
    /// connect, send and receive.
    /// </summary>
    class SocketHandler {
        private const int defaultPort = 10010;
        private const string defaultHostname = "localhost";

        private int _port;
        private string _hostname;

        public string Hostname {
            set { _hostname = value; }
        }

        public int Port {
            set { _port = value; }
        }

        /// <summary>
        /// Without arguments the handler targets port 10010 on localhost.
        /// </summary>
        public SocketHandler() {
            _port = defaultPort;
            _hostname = defaultHostname;
        }

        public SocketHandler(string hostname, int port) {
            _port = port;
            _hostname = hostname;
        }

        /// <summary>
        /// Returns true even when a wait timed out, so callers must also check the answer text;
        /// false means an exception occurred and answer holds its text.
        /// </summary>
        public bool send(string textToSend, out string answer) {
            return StaticSocketHandler.send(textToSend, _hostname, _port, out answer);
        }


        /// <summary>
        /// Per-receive state passed to the async callback; the 256-byte buffer caps what a single
        /// receive can deliver.
        /// </summary>
        private class StateObject {
            // Client socket.
            public Socket workSocket = null;
            // Size of receive buffer.
            public const int BufferSize = 256;
            // Receive buffer.
            public byte[] buffer = new byte[BufferSize];
            // Received data string.
            public StringBuilder sb = new StringBuilder();
        }

        /// <summary>
        /// All state is static, so two sends running at the same time would overwrite each other's
        /// events and response.
        /// </summary>
        private class StaticSocketHandler {
            // ManualResetEvent instances signal completion.
            private static ManualResetEvent connectDone;
            private static ManualResetEvent sendDone;
            private static ManualResetEvent receiveDone;

            // The response from the remote device.
            private static String response = String.Empty;

            /// <summary>
            /// Events and response are recreated on every call so that a signal or answer from an
            /// earlier call cannot satisfy this one.
            /// </summary>
            public static bool send(string StringToSend, string host, int port, out string _received) {
                connectDone = new ManualResetEvent(false);
                sendDone = new ManualResetEvent(false);
                receiveDone = new ManualResetEvent(false);
                response = String.Empty;
                try {

                    // Only an IPv4 address is used because the socket is created for InterNetwork;
                    // if several exist, the last one listed wins.
                    IPHostEntry ipHostInfo = Dns.GetHostEntry(host);
                    IPAddress IpToConnect = null;

                    foreach (IPAddress ip in ipHostInfo.AddressList) {
                        if (ip.AddressFamily == AddressFamily.InterNetwork) {
                            IpToConnect = ip;
                        }
                    }

                    // If the host resolved to no IPv4 address, IpToConnect stays null and the
                    // exception lands in the catch below.
                    IPEndPoint remoteEP = new IPEndPoint(IpToConnect, port);

                    // Create a TCP/IP socket.
                    Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    // Connect to the remote endpoint.
                    client.BeginConnect(remoteEP, new AsyncCallback(ConnectCallback), client);
                    // Waits return after the timeout whether or not the step finished, so
                    // execution continues either way.
                    connectDone.WaitOne(10000);

                    // Send test data to the remote device.
                    Send(client, StringToSend);
                    sendDone.WaitOne(10000);

                    // Receive the response from the remote device.
                    Receive(client);
                    // Up to 15 seconds for the reply; after a timeout, response may still be
                    // empty or hold only the part received so far.
                    receiveDone.WaitOne(15000);

                    // Write the response to the console.
                    Console.WriteLine("Response received : {0}", response);

                    // Release the socket.
                    client.Shutdown(SocketShutdown.Both);
                    // response is read after the socket is closed; a receive callback still
                    // pending is not waited for.
                    client.Close();
                    _received = response;
                    return true;
                } catch (Exception e) {
                    // The exception text replaces the answer, so callers cannot tell it apart from
                    // a server reply by type alone.
                    _received = e.ToString();
                    return false;
                }
            }


            private static void ConnectCallback(IAsyncResult ar) {
                try {
                    // Retrieve the socket from the state object.
                    Socket client = (Socket)ar.AsyncState;

                    // Complete the connection.
                    client.EndConnect(ar);

                    Console.WriteLine("Socket connected to {0}",
                        client.RemoteEndPoint.ToString());

                    // Signal that the connection has been made.
                    connectDone.Set();
                } catch (Exception e) {
                    Console.WriteLine(e.ToString());
                }
            }

            private static void Receive(Socket client) {
                try {
                    // Create the state object.
                    StateObject state = new StateObject();
                    state.workSocket = client;

                    // Begin receiving the data from the remote device.
                    client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReceiveCallback), state);
                } catch (Exception e) {
                    Console.WriteLine(e.ToString());
                }
            }

            /// <summary>
            /// Each chunk is added to the reply and the next receive is started; the reply is
            /// complete when the server closes the connection.
            /// </summary>
            private static void ReceiveCallback(IAsyncResult ar) {
                try {
                    // Retrieve the state object and the client socket 
                    // from the asynchronous state object.
                    StateObject state = (StateObject)ar.AsyncState;
                    Socket client = state.workSocket;

                    // Read data from the remote device.
                    int bytesRead = client.EndReceive(ar);

                    if (bytesRead > 0) {
                        // There might be more data, so store the data received so far.
                        state.sb.Append(Encoding.ASCII.GetString(state.buffer, 0, bytesRead));

                        // A single-character reply is not copied, so response stays empty in that
                        // case.
                        if (state.sb.Length > 1) {
                            response = state.sb.ToString();
                        }

                        // Get the rest of the data.
                        client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReceiveCallback), state);
                    } else {
                        // Zero bytes: the server has closed, so the whole reply is there.
                        receiveDone.Set();
                    }
                } catch (Exception e) {
                    Console.WriteLine(e.ToString());
                }
            }

            /// <summary>
            /// Text goes out in the system default code page, while the reply is decoded as ASCII.
            /// </summary>
            private static void Send(Socket client, String data) {
                // Convert the string data to byte data using the default encoding.
                byte[] byteData = Encoding.Default.GetBytes(data);

                // Begin sending the data to the remote device.
                client.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback), client);
            }

            private static void SendCallback(IAsyncResult ar) {
                try {
                    // Retrieve the socket from the state object.
                    Socket client = (Socket)ar.AsyncState;

                    // Complete sending the data to the remote device.
                    int bytesSent = client.EndSend(ar);
                    Console.WriteLine("Sent {0} bytes to server.", bytesSent);

                    // Signal that all bytes have been sent.
                    sendDone.Set();
                } catch (Exception e) {
                    Console.WriteLine(e.ToString());
                }
            }

        }

    }
}
