/*
 * Checks that CfgNetwork gives empty strings from its host check and from both a read and a save
 * request when nothing answers at the address.
 */
using Xunit;

namespace MELVIFEN.Tests
{
    public class CfgNetworkTests
    {
        // Nothing listens on 127.0.0.2:5001, so the connect is refused at once.
        [Fact]
        public void AbsentDeviceIsNotFoundAndGivesNoReply()
        {
            CfgNetwork cn = new CfgNetwork();
            Assert.Equal("", cn.ValidHost("127.0.0.2"));
            Assert.Equal("", cn.SendToHost("127.0.0.2", "{\"type\":\"basics\"}", false));
            // A request with "data" is the shape the device protocol treats as a save, which gets
            // no reply even from a running device.
            Assert.Equal("", cn.SendToHost("127.0.0.2", "{\"type\":\"led\", \"data\":{}}", true));
        }
    }
}
