// Stand-in for the lanmevio billing webservice, the TCP server that
// lanmevio.insopm.LanmeVioWebserviceClient.send (through SocketHandler) sends its billing requests to.
//
// Start: dotnet run --project stubs/insopm-server -- PORT
// It listens on 127.0.0.1 only. Per connection it reads one request as SocketHandler sends it,
// "10" + prefix + "<data>...</data>" + newline, and answers in one write with "11" + the same prefix,
// followed by the number of <Record> elements it received. A request that does not start with "10",
// or has no <data>...</data> part, gets an answer starting with "99".
// It records nothing as paid and grants nothing: no request is kept, no value or licence is issued.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace insopm.server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65535)
            {
                Console.Error.WriteLine("Aufruf: insopm-server PORT");
                return 1;
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("insopm-server lauscht auf 127.0.0.1:{0}", port);

            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        NetworkStream stream = client.GetStream();
                        client.ReceiveTimeout = 30000;
                        string anforderung = LeseAnforderung(stream);
                        string antwort = Beantworte(anforderung);
                        // One write, ASCII: SocketHandler decodes the reply as ASCII and takes it as
                        // complete when this connection is closed.
                        byte[] daten = Encoding.ASCII.GetBytes(antwort);
                        stream.Write(daten, 0, daten.Length);
                        Console.WriteLine("Anforderung: {0} Zeichen, Antwort: {1}", anforderung.Length, antwort);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Verbindung abgebrochen: {0}", e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Reads up to and including the first newline (the client sends no length and does not
        /// close its side), or up to the end of the stream.
        /// </summary>
        private static string LeseAnforderung(NetworkStream stream)
        {
            System.IO.MemoryStream gelesen = new System.IO.MemoryStream();
            byte[] puffer = new byte[4096];
            int anzahl;
            while ((anzahl = stream.Read(puffer, 0, puffer.Length)) > 0)
            {
                gelesen.Write(puffer, 0, anzahl);
                if (Array.IndexOf(puffer, (byte)'\n', 0, anzahl) >= 0)
                    break;
            }
            // The client encodes with Encoding.Default, which is UTF-8 on .NET.
            return Encoding.UTF8.GetString(gelesen.ToArray()).TrimEnd('\r', '\n');
        }

        private static string Beantworte(string anforderung)
        {
            if (!anforderung.StartsWith("10"))
                return "99 Anforderung beginnt nicht mit 10";

            int datenAnfang = anforderung.IndexOf("<data>");
            int datenEnde = anforderung.LastIndexOf("</data>");
            if (datenAnfang < 2 || datenEnde < datenAnfang)
                return "99 Anforderung ohne <data>-Teil";

            string prefix = anforderung.Substring(2, datenAnfang - 2);
            string daten = anforderung.Substring(datenAnfang, datenEnde - datenAnfang);
            int records = 0;
            for (int i = daten.IndexOf("<Record>"); i >= 0; i = daten.IndexOf("<Record>", i + 1))
                records++;

            return "11" + prefix + " " + records + " Record(s) erhalten";
        }
    }
}
