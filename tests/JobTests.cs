using System;
using System.Net;
using Device;
using Xunit;

// CfgNetwork waits 50 ms for a connect, which Mono completes on a pool thread: tests that block pool
// threads in parallel can starve it, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELVIFEN.Tests
{
    // The controller stand-in from stubs/, serving device.json on 127.0.0.1:5001 for the class.
    public class DeviceFixture : IDisposable
    {
        readonly Controller device = new Controller(IPAddress.Loopback);

        public DeviceFixture()
        {
            // Accepting runs on a background thread, so the constructor returns while requests are
            // served.
            device.Start();
        }

        public void Dispose()
        {
            // Stopping the listener makes the pending accept throw a SocketException, which ends
            // the serve loop.
            device.Stop();
        }
    }

    // Each job sends its handler's own command text, as MainWindow builds it, through CfgNetwork.
    public class JobTests : IClassFixture<DeviceFixture>
    {
        const string ip = "127.0.0.1";
        readonly CfgNetwork cn = new CfgNetwork();
        readonly UtilTools ut = new UtilTools();

        T SaveThenRead<T>(string save, string read)
        {
            // A save that reached the device must not come back empty, which means offline.
            Assert.NotEqual("", cn.SendToHost(ip, save, true));
            return ut.Json2Object<T>(cn.SendToHost(ip, read, false));
        }

        [Fact]
        public void SearchFindsTheDevice()
        {
            Assert.NotEqual("", cn.ValidHost(ip));
        }

        [Fact]
        public void BasicSettingsAreSavedAndReadBack()
        {
            // The whole data object is kept under the key "basics". The asserts on Chinese text
            // check that it comes back unchanged through the byte conversion on both sides.
            BasicStruct bs = SaveThenRead<BasicStruct>("{\"type\":\"basics\", \"data\":{"
                + "\"devAddress\":{ \"terminal\":\"T2\", \"address\" : \"7\", \"baudRate\" : 4800},"
                + "\"rs485\" : { \"statute\":\"16CRC,字节在前\", \"interval\" : 9, \"faultTolerant\" : 2, \"overtime\" : 500, \"code\" : 5}, "
                + "\"network\" : { \"ip\":\"127.0.0.1\", \"mask\" : \"255.0.0.0\", \"gateway\" : \"127.0.0.1\", \"mac\" : \"00:11:22:33:44:66\", \"proto\" : \"dhcp\", \"connectMax\" : 8}, "
                + "\"storage\" : { \"mode\":1, \"upload\" : 0, \"warnInterval\" : 30, \"infoInterval\" : 120, \"clean\" : 1}, "
                + "\"system\" : { \"timeSyns\":0, \"restart\" : 15, \"upstream\" : 1, \"mode4G\" : 0}, "
                + "\"led\" : { \"fontSize\":18, \"displayTime\" : 0}, "
                + "\"location\" : { \"enabled\":1, \"longitude\" : \"121.47\", \"latitude\" : \"31.23\"}}}",
                "{\"type\":\"basics\"}");
            Assert.Equal("T2", bs.devAddress.terminal);
            Assert.Equal("16CRC,字节在前", bs.rs485.statute);
            Assert.Equal(5, bs.rs485.code);
            Assert.Equal("dhcp", bs.network.proto);
            Assert.Equal(1, bs.storage.clean);
            Assert.Equal(15, bs.system.restart);
            Assert.Equal(18, bs.led.fontSize);
            Assert.Equal("31.23", bs.location.latitude);
        }

        [Fact]
        public void UpstreamIsSavedAndReadBack()
        {
            // Kept under "upstream"; nested objects come back as the same nested JSON for
            // Json2Object.
            UpstreamStruct us = SaveThenRead<UpstreamStruct>("{\"type\":\"upstream\", \"data\":{"
                + "\"server\":{\"address1\":\"127.0.0.1\",\"port1\":9001,\"address2\":\"127.0.0.1\",\"port2\":9002},"
                + "\"mqtt\":{\"enabled\":0,\"userName\":\"用户\",\"password\":\"pw\",\"reportInterval\":15,\"register\":\"r\",\"registerResponse\":\"rr\""
                + ",\"lower\":\"l\",\"heartbeat\":\"h\",\"heartbeatResponse\":\"hr\",\"heartbeatCycle\":20},"
                + "\"modbusRTU\":{\"enabled\":1},\"modbusTCP\":{\"enabled\":0}}}",
                "{\"type\":\"upstream\"}");
            Assert.Equal(9002, us.server.port2);
            Assert.Equal("用户", us.mqtt.userName);
            Assert.Equal(20, us.mqtt.heartbeatCycle);
            Assert.Equal(1, us.modbusRTU.enabled);
        }

        [Fact]
        public void LedIsSavedAndReadBack()
        {
            // Kept under "led". Both the header and footer text are read back to check that
            // multibyte strings survive.
            LedStruct led = SaveThenRead<LedStruct>("{\"type\":\"led\", \"data\":{"
                + "\"x\":128,\"y\":64,\"displayTable\":0,\"displayNumber\":6,\"columns\":3,\"refreshTime\":10"
                + ",\"header\":\"仓库一\",\"headerUse\":0,\"footer\":\"注意防潮\",\"footerUse\":1}}",
                "{\"type\":\"led\"}");
            Assert.Equal(128, led.x);
            Assert.Equal("仓库一", led.header);
            Assert.Equal("注意防潮", led.footer);
            Assert.Equal(1, led.footerUse);
        }

        [Fact]
        public void AlertsAreSavedAndReadBack()
        {
            // The top-level number makes the key "warning 1", apart from the "warning 2" that
            // ReadWithNoReplyGivesEmpty expects to be absent. The number inside relay is only
            // data.
            AlertStruct alert = SaveThenRead<AlertStruct>("{\"type\":\"warning\", \"number\":1, \"data\":{"
                + "\"message\":{ \"delay\":20,\"repeat\":1,\"content\":\"湿度超限\"},"
                + "\"receiver\":{ \"number1\":\"13900000001\",\"number2\":\"\",\"number3\":\"13900000003\",\"number4\":\"\",\"number5\":\"13900000005\"},"
                + "\"relay\":{ \"number\":2,\"mode\":1,\"interval\":30,\"time\":5}}}",
                "{\"type\":\"warning\", \"number\":1}");
            Assert.Equal("湿度超限", alert.message.content);
            Assert.Equal("13900000003", alert.receiver.number3);
            Assert.Equal("13900000005", alert.receiver.number5);
            Assert.Equal(2, alert.relay.number);
        }

        [Fact]
        public void ChannelIsSavedAndReadBack()
        {
            // The key is "passage 1"; the number inside data is stored as data and plays no part
            // in the key.
            PsStruct ps = SaveThenRead<PsStruct>("{\"type\":\"passage\", \"number\":1, \"data\":{"
                + "\"number\":1,\"enabled\":1,\"startNumber\":10,\"passage\":{\"type\":2,\"source\":1,\"properties\":2},"
                + "\"rs485\":{\"slot\":2,\"address\":3,\"baudRate\":115200,\"register\":4,\"number\":1,\"type\":\"采集设备\"},"
                + "\"checkpoint1\":{\"name\":\"温度\",\"unit\":\"℃\",\"upper\":50,\"lower\":-10,\"a\":1,\"b\":0,\"difference\":1,\"relay\":2,\"message\":1,\"repeat\":0}"
                + ",\"checkpoint2\":{\"name\":\"湿度\",\"unit\":\"%RH\",\"upper\":80,\"lower\":20,\"a\":1,\"b\":0,\"difference\":3,\"relay\":1,\"message\":0,\"repeat\":1}}}",
                "{\"type\":\"passage\", \"number\":1}");
            Assert.Equal(1, ps.passage.source);
            Assert.Equal(115200, ps.rs485.baudRate);
            Assert.Equal("采集设备", ps.rs485.type);
            // Shows that a negative value survives the round trip.
            Assert.Equal(-10, ps.checkpoint1.lower);
            Assert.Equal("%RH", ps.checkpoint2.unit);
        }

        [Fact]
        public void DeviceInfoIsRead()
        {
            // No test saves "system", so these values come from device.json as loaded when the
            // fixture was built, and the expected values must match that file.
            SysinfoStruct info = ut.Json2Object<SysinfoStruct>(cn.SendToHost(ip, "{\"type\":\"system\"}", false));
            Assert.Equal("1.0.0", info.version);
            Assert.Equal("未连接", info.state4G);
            Assert.Equal(30, info.storageTime);
        }

        // A device that closes without a reply gives "", which the window takes for offline.
        [Fact]
        public void ReadWithNoReplyGivesEmpty()
        {
            // No test saves "warning 2". As long as device.json holds none, Handle returns null,
            // Serve sends no bytes and disposes the socket.
            Assert.Equal("", cn.SendToHost(ip, "{\"type\":\"warning\", \"number\":2}", false));
        }
    }
}
