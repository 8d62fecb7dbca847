// Stand-in for the controller, a device: it speaks the controller's TCP 5001 JSON protocol and keeps
// what is written, in memory, starting from device.json beside the exe. Not the device's own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Device
{
    public class Controller
    {
        // device.json -> serve on all addresses (or the one given) until stopped.
        public static void Main(string[] args)
        {
            Controller device = new Controller(args.Length > 0 ? IPAddress.Parse(args[0]) : IPAddress.Any);
            device.Start();
            Console.WriteLine("Device stand-in listening on " + device.listener.LocalEndpoint);
            Thread.Sleep(Timeout.Infinite);
        }

        readonly JavaScriptSerializer jss = new JavaScriptSerializer();
        readonly Dictionary<string, object> kept = new Dictionary<string, object>();
        readonly TcpListener listener;

        public Controller(IPAddress address)
        {
            listener = new TcpListener(address, 5001);
            // device.json holds the save requests that give the device its first values.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.json");
            foreach (Dictionary<string, object> request in (object[])jss.DeserializeObject(File.ReadAllText(file)))
            {
                Handle(request);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        // One connection a request, taken one after another, until the listener is stopped.
        void Serve()
        {
            while (true)
            {
                Socket client;
                try
                {
                    client = listener.AcceptSocket();
                }
                catch (SocketException)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        Dictionary<string, object> request = Receive(client);
                        string reply = request == null ? null : Handle(request);
                        if (reply != null)
                        {
                            client.Send(Encoding.Default.GetBytes(reply));
                        }
                    }
                    catch (SocketException)
                    {
                        // The peer went away or sent nothing in time.
                    }
                }
            }
        }

        // Reads until the bytes so far are one JSON object or the peer closes; null when they never are.
        Dictionary<string, object> Receive(Socket client)
        {
            client.ReceiveTimeout = 5000;
            MemoryStream received = new MemoryStream();
            byte[] buffer = new byte[1024];
            int count;
            while ((count = client.Receive(buffer)) > 0)
            {
                received.Write(buffer, 0, count);
                try
                {
                    Dictionary<string, object> request = jss.DeserializeObject(Encoding.Default.GetString(received.ToArray())) as Dictionary<string, object>;
                    if (request != null)
                    {
                        return request;
                    }
                }
                catch (ArgumentException)
                {
                    // Not a whole object yet.
                }
            }
            return null;
        }

        // A save keeps its data and gives no reply; a read gives what is kept, or null where nothing is.
        string Handle(Dictionary<string, object> request)
        {
            string key = Convert.ToString(request["type"]);
            if (request.ContainsKey("number"))
            {
                key += " " + Convert.ToString(request["number"]);
            }
            if (request.ContainsKey("data"))
            {
                kept[key] = request["data"];
                return null;
            }
            return kept.ContainsKey(key) ? jss.Serialize(kept[key]) : null;
        }
    }
}
