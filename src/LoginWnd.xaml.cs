/*
 * Finds devices on the local subnet and opens the main window for the one the user double-clicks.
 * The constructor and the search both take the host's last IPv4 address and keep everything up to
 * its final dot. The search then probes .1 to .254 on a background task, adds each address that
 * answers to eqlist through the Dispatcher, and uses a continuation to restore the button. The
 * isScanning flag is set and cleared only on the UI thread, and it stops a double-click from
 * leaving the window while a scan is running.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Net.Sockets;

namespace MELVIFEN
{
    /// <summary>
    /// LoginWnd.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWnd : Window
    {
        public LoginWnd()
        {
            InitializeComponent();

            IPHostEntry IpEntry = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress item in IpEntry.AddressList)
            {
                if (item.AddressFamily == AddressFamily.InterNetwork)//AddressFamily里面对应着网络连接的各种协议。这里是筛选IPV4的地址
                {
                    localip.Content = "本机IP：" + item.ToString() + "，将搜索网段：" + item.ToString().Substring(0, item.ToString().LastIndexOf(".") + 1) + "*";
                }
            }
        }

        private bool isScanning = false;
        private void wndclose(object sender, EventArgs e)
        {
            // Environment.Exit ends the whole process, so closing this window quits the
            // application even if other windows exist.
            System.Environment.Exit(0);
        }
        private void do_search(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            btn.Content = "正在搜索...";
            btn.IsEnabled = false;
            eqlist.Items.Clear();
            isScanning = true;


            //开始搜索本机网段下的子网IP，限制为254个
            //step1  获取本地网关

            IPHostEntry IpEntry = Dns.GetHostEntry(Dns.GetHostName());
            String localGW = "";
            foreach (IPAddress item in IpEntry.AddressList)
            {
                if (item.AddressFamily == AddressFamily.InterNetwork)//AddressFamily里面对应着网络连接的各种协议。这里是筛选IPV4的地址
                {
                    localGW = item.ToString().Substring(0, item.ToString().LastIndexOf(".") + 1);
                }
            }
            //尝试进行异步多线程，缩短时间
            var t1 = new Task(() =>
            {
                // The loop covers 1 to 254, skipping .0 and .255, and the probes run one after
                // another rather than in parallel.
                for (int i = 1; i < 255; i++)
                {
                    CfgNetwork cn = new CfgNetwork();
                    

                    string ip = localGW + i.ToString();
                    //先判断是否可用
                    if (cn.ValidHost(ip) != "")
                    {
                        //异步添加对象
                        this.Dispatcher.Invoke(() =>
                        {
                            HostData ha1 = new HostData();
                            ha1.EQIP = ip; ha1.EQNAME = "N/A"; ha1.MACADDR = "N/A"; ha1.VER = "N/A";
                            eqlist.Items.Add(ha1);
                        });
                    }
                }
            });
            t1.Start();
            var task2 = Task.WhenAll(new[] { t1 });
            // The continuation runs however t1 ends, so the button is restored even if the scan
            // throws. It runs on a pool thread, which is why it goes through the Dispatcher again.
            task2.ContinueWith(t =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    btn.Content = "搜索";
                    btn.IsEnabled = true;
                    MessageBox.Show("搜索完成! ");
                    isScanning = false;
                });

            });

        }

        
        
        private void Eqlist_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (isScanning)
            {
                MessageBox.Show(MELVIFEN.Properties.Resources.STR_WAIT);
                return;
            }
            // A null selection, such as a click on empty space, returns early.
            HostData hd01 = eqlist.SelectedItem as HostData;
            if (hd01 == null)
            {
                return;
            }
            // The login window is only hidden, not closed. CurIP is set before Show so the main
            // window knows which device to address.
            this.Hide();
            MainWindow win2 = new MainWindow();            
            win2.CurIP = hd01.EQIP;
            win2.Show();
        }


    }
}
