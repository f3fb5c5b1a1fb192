using System;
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

            Assert.True(ok);
            Assert.NotEqual("", antwort);
            Assert.False(antwort.StartsWith("11"));
        }

        [Fact]
        public void Unerreichbarer_Port_liefert_false_und_Fehlertext()
        {
            bool ok = new SocketHandler("localhost", InsopmServer.FreierPort()).send("10qwertzui<data></data>" + Environment.NewLine, out string antwort);

            Assert.False(ok);
            Assert.Contains("SocketException", antwort);
        }
    }
}
