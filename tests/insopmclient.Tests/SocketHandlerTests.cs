/*
 * Tests SocketHandler.send against the server the InsopmServer fixture starts, and against a
 * one-off listener. The cases cover a reply echoing the request prefix, a request without the "10"
 * marker, a reply that arrives in two parts, and a port nobody listens on. The boolean result
 * reports whether the exchange worked, not whether the server accepted the request.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using lanmevio.insopm;
using Xunit;

namespace insopmclient.Tests
{
    /// <summary>
    /// SocketHandler.send against the stand-in, with requests framed as LanmeVioWebserviceClient.send
    /// frames them: "10" + prefix + data part + newline.
    /// </summary>
    public class SocketHandlerTests : IClassFixture<InsopmServer>
    {
        private readonly InsopmServer _server;

        public SocketHandlerTests(InsopmServer server)
        {
            _server = server;
        }

        [Fact]
        public void Anforderung_wird_mit_gleichem_Prefix_quittiert()
        {
            // The record is repeated so the reply must count two. The server answers "11" with the
            // same prefix "qwertzui", giving "11qwertzui 2 Record(s) erhalten".
            string record = "<Record><PK>{" + Guid.NewGuid().ToString().ToUpper() + "}</PK><Field id=\"apin\">A1</Field><Berechnung>1</Berechnung></Record>";
            string text = "10qwertzui<data><VerfahrensAZ>Ohne</VerfahrensAZ><RecordList>" + record + record + "</RecordList></data>" + Environment.NewLine;

            bool ok = new SocketHandler("localhost", _server.Port).send(text, out string antwort);

            Assert.True(ok);
            Assert.Equal("11qwertzui 2 Record(s) erhalten", antwort);
        }

        [Fact]
        public void Anforderung_ohne_10_wird_abgelehnt()
        {
            bool ok = new SocketHandler("localhost", _server.Port).send("qwertzui<data></data>" + Environment.NewLine, out string antwort);

            // true here means only that a reply arrived; the rejection is visible only in the
            // reply text, which does not start with "11".
            Assert.True(ok);
            Assert.NotEqual("", antwort);
            Assert.False(antwort.StartsWith("11"));
        }

        [Fact]
        public void Lange_Antwort_in_zwei_Teilen_kommt_ganz_an()
        {
            // Longer than one receive buffer (256 bytes) and written in two parts before the close.
            string antwort = "11qwertzui " + new string('x', 300);
            // Port 0 gives this test its own listener, separate from the fixture.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    // The request ends with a newline, so reading one line consumes it before the
                    // reply is written.
                    new StreamReader(stream).ReadLine();
                    byte[] daten = Encoding.ASCII.GetBytes(antwort);
                    // The reply is 311 bytes: 100 are written, then after a 300 ms pause the other
                    // 211, and leaving the using block closes the connection. SocketHandler must
                    // keep reading until that close to get the whole text.
                    stream.Write(daten, 0, 100);
                    Thread.Sleep(300);
                    stream.Write(daten, 100, daten.Length - 100);
                }
            });

            bool ok = new SocketHandler("localhost", ((IPEndPoint)listener.LocalEndpoint).Port).send("10qwertzui<data></data>" + Environment.NewLine, out string erhalten);
            // Wait rethrows any exception from the listener task, so a server-side failure fails
            // the test.
            server.Wait();
            listener.Stop();

            Assert.True(ok);
            Assert.Equal(antwort, erhalten);
        }

        [Fact]
        public void Unerreichbarer_Port_liefert_false_und_Fehlertext()
        {
            // Nothing listens on this port, so the connect fails. send returns false and puts the
            // exception text into antwort instead of throwing.
            bool ok = new SocketHandler("localhost", InsopmServer.FreierPort()).send("10qwertzui<data></data>" + Environment.NewLine, out string antwort);

            Assert.False(ok);
            Assert.Contains("SocketException", antwort);
        }
    }
}
