/*
 * Probes and talks to devices on TCP port 5001 over IPv4, and each call opens its own socket and
 * closes it before returning. ValidHost only checks whether a connection opens within 50 ms.
 * SendToHost connects the same way, sends a command and, unless it is a save, waits up to 5
 * seconds for one reply. Both return an empty string on failure, so callers test against "" rather
 * than null.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace MELVIFEN
{
    class CfgNetwork
    {
        //首先验证IP是否被占用
        public string ValidHost(string ip)
        {
            
            Socket testClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint mServer = new IPEndPoint(IPAddress.Parse(ip), 5001);
            IAsyncResult result = testClient.BeginConnect(mServer, null, null);

            // The connect gets only 50 ms, so a host that answers more slowly counts as absent;
            // this bounds a 254-address scan at about 254 × 50 ms ≈ 12.7 s.
            result.AsyncWaitHandle.WaitOne(50, true);
            if (!result.IsCompleted || !testClient.Connected)
            {
                testClient.Close();
                return "";
            }
            testClient.Close();
            // Callers only check for a non-empty value, so the content of this string carries no
            // meaning.
            return "x";
        }


        public String SendToHost(string ip, string cmd, bool isSave)
        {
            String ret = "";
            UtilTools ut = new UtilTools();
            Byte[] recvResult = new Byte[2048];

            Socket clientSockC = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint mServer = new IPEndPoint(IPAddress.Parse(ip), 5001);
            IAsyncResult result = clientSockC.BeginConnect(mServer, null, null);
            result.AsyncWaitHandle.WaitOne(50, true);
            if (!result.IsCompleted || !clientSockC.Connected)
            {
                clientSockC.Close();
                return ret;
            }

            //发送指令
            Byte[] byteCarrier = System.Text.Encoding.Default.GetBytes(cmd);
            // The command goes out as Encoding.Default bytes, and the reply is decoded below with
            // the same encoding.
            clientSockC.Send(byteCarrier);
            // Save commands expect no reply, so the socket is closed right after sending; the
            // non-empty return only tells the caller that the command went out.
            if (isSave)
            {
                clientSockC.Close();
                return "x";
            }
            //接收结果
            Byte[] carrierR = new Byte[2048];
            // A single receive of at most 1024 bytes is taken as the whole reply, even though the
            // buffer holds 2048.
            IAsyncResult result2 = clientSockC.BeginReceive(carrierR, 0, 1024, SocketFlags.None, null, null);
            result2.AsyncWaitHandle.WaitOne(5000, true);
            if (!result2.IsCompleted)
            {
                clientSockC.Close();
                return ret;
            }

            // The reply length is counted up to the first zero byte, which works because the
            // buffer starts zeroed; a 40-byte reply gives 40. recvResult is still empty, so the
            // copy starts at offset 0, and the resize trims it to exactly 40 bytes before
            // decoding.
            if (ut.GetByteActualLength(carrierR) > 0)
            {
                Array.Copy(carrierR, 0, recvResult, ut.GetByteActualLength(recvResult), ut.GetByteActualLength(carrierR));
                Array.Resize(ref recvResult, ut.GetByteActualLength(carrierR));
                ret = System.Text.Encoding.Default.GetString(recvResult);
            }

            clientSockC.Close();
            
            return ret;
        }
    }
}
