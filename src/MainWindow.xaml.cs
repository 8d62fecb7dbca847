/*
 * Lets a user read and write a networked device's settings through this window's controls, one
 * pair of handlers per settings group. Each read handler sends a JSON request that names only a
 * type, such as basics, upstream, led, warning or passage, to CurIP. It stops early on an empty
 * reply, turns the reply into a matching struct with ut.Json2Object and copies the fields into
 * controls. Each save handler builds the full JSON by string concatenation under a data key, sends
 * it with true and shows a success box. CurIP must be set before the window loads, because the
 * load banner and every request use it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MELVIFEN
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// 用于对设备进行各项参数配置的界面逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 连接选项界面
        /// </summary>
        Window wndLogin;

        //当前IP地址
        string ip;
        /// <summary>
        /// Plain storage for ip. The constructor never assigns it, so it stays null until a caller
        /// sets it, and every request in this window is sent to this address.
        /// </summary>
        public string CurIP { set { ip = value; } get { return ip; } }

        //通道启用标志与起始编号：界面上没有对应控件，保存时写回最近一次读取的值
        int psEnabled = 0;
        /// <summary>
        /// These defaults, 0 and 10, are what Button_SavePassage sends if no channel read has run
        /// since the window opened.
        /// </summary>
        int psStartNumber = 10;

        //工具库
        UtilTools ut;
        //协议库
        CfgNetwork cn;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainWindow()
        {
            // Builds the XAML controls, which every handler below refers to by name.
            InitializeComponent();

            //记录连接窗口，用于连接窗口关闭时做处理
            wndLogin = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is LoginWnd);

            // The helper and protocol objects are created once and shared by every handler for the
            // window's lifetime.
            ut = new UtilTools();
            cn = new CfgNetwork();
        }

        /// <summary>
        /// 断开连接按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUnlink_clk(object sender, RoutedEventArgs e)
        {
            // Close raises the window's Closing event, and a handler on that event, such as
            // wndClose, can still cancel it through e.Cancel.
            Close();
        }

        /// <summary>
        /// 退出时确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wndClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Yes shows the login window found at construction again and lets the close go ahead.
            // No cancels the close.
            if (MessageBox.Show(Properties.Resources.STR_SURE_UNLINK, Properties.Resources.STR_SURE, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                wndLogin.Show();
            }
            else
            {
                // Cancelling keeps this window open, so CurIP and the controls stay in use.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 窗口完成加载处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the address that was assigned to CurIP before the window loaded.
            curip.Content = CurIP;

            // The port and transport in this message are a fixed string and are not read from cn.
            ut.showprocess(progresstxt, "连接 " + CurIP + " 在 5001(TCP)完成...");
        }

        /// <summary>
        /// 保存配置信息（基础设置A）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sender is the clicked button. It is disabled while the synchronous request runs,
            // so it cannot be pressed again before SendToHost returns.
            Button btn = sender as Button;
            btn.IsEnabled = false;

            string jsoncmd = "{\"type\":\"basics\", \"data\":{";
            // terminal and address are sent inside quotes. baudRate is placed without quotes, so
            // its text must already be a JSON number.
            jsoncmd += "\"devAddress\":{ \"terminal\":\"" + terminal.Text
                + "\", \"address\" : \"" + address.Text
                + "\", \"baudRate\" : " + baudRate.Text + "},";
            // statute index 0 sends the fixed protocol label. code maps index 0 to 3 and any other
            // index to 5, so index 1 sends 5; SetObjectValues reverses this with its code == 3
            // test.
            jsoncmd += "\"rs485\" : { \"statute\":\"" + (statute.SelectedIndex == 0 ? "16CRC,字节在前" : "") + "\", \"interval\" : " + interval.Text
                + ", \"faultTolerant\" : " + faultTolerant.Text
                + ", \"overtime\" : " + overtime.Text
                + ", \"code\" : " + (code.SelectedIndex == 0 ? 3 : 5) + "}, ";
            // proto sends the combo box's displayed text. SetObjectValues selects index 0 for
            // "static" and 1 for anything else, so the wording of the items decides what the
            // device receives.
            jsoncmd += "\"network\" : { \"ip\":\"" + bsc_ip.Text
                + "\", \"mask\" : \"" + mask.Text
                + "\", \"gateway\" : \"" + gateway.Text
                + "\", \"mac\" : \"" + mac.Text
                + "\", \"proto\" : \"" + proto.Text
                + "\", \"connectMax\" : " + connectMax.Text + "}, ";
            // The storage values are raw selected indexes, and SetObjectValues assigns them
            // straight back, so the order of items in these boxes is the value encoding.
            // warnInterval and infoInterval go without quotes.
            jsoncmd += "\"storage\" : { \"mode\":" + mode.SelectedIndex
                + ", \"upload\" : " + upload.SelectedIndex
                + ", \"warnInterval\" : " + warnInterval.Text
                + ", \"infoInterval\" : " + infoInterval.Text
                + ", \"clean\" : " + clean.SelectedIndex + "}, ";
            // restart maps index 0 to 7 and any other index to 15. The other system fields are raw
            // indexes that the read assigns back directly.
            jsoncmd += "\"system\" : { \"timeSyns\":" + timeSyns.SelectedIndex
                + ", \"restart\" : " + (restart.SelectedIndex == 0 ? "7" : "15")
                + ", \"upstream\" : " + upstream.SelectedIndex
                + ", \"mode4G\" : " + mode4G.SelectedIndex + "}, ";
            // fontSize maps index 0 to 16 and any other index to 18, which is the reverse of the
            // fontSize == 16 test on read.
            jsoncmd += "\"led\" : { \"fontSize\":" + (fontSize.SelectedIndex == 0 ? "16" : "18")
                + ", \"displayTime\" : " + displayTime.SelectedIndex + "}, ";
            // longitude and latitude are sent quoted, as strings, matching the string fields they
            // are read into.
            jsoncmd += "\"location\" : { \"enabled\":" + enablegps.SelectedIndex
                + ", \"longitude\" : \"" + longitude.Text
                + "\", \"latitude\" : \"" + latitude.Text + "\"}";
            // Closes data and then the outer object. location is the last group, so it has no
            // trailing comma.
            jsoncmd += "}}";

            // Writes pass true and expect no reply. An empty return means the device was not
            // reached, which is handled as offline; otherwise the success box is shown.
            if (cn.SendToHost(CurIP, jsoncmd, true) == "")
            {
                ut.Offline(this);
                return;
            }

            // Success is reported only after a non-empty return. MessageBox.Show blocks, so the
            // button comes back only after the box is dismissed.
            MessageBox.Show(Properties.Resources.STR_WRITE_OK);

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 读取配置（基础设置A）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            // A read request carries only the type. The reply must hold the whole basics object,
            // which Json2Object maps onto BasicStruct.
            string jsoncmd = "{\"type\":\"basics\"}";
            // Reads pass false and use the returned text as the device's reply.
            string jsonrtn = cn.SendToHost(CurIP, jsoncmd, false);
            if (jsonrtn == "")
            {
                ut.Offline(this);
                return;
            }
            else
            {
                // The object goes to SetObjectValues, which fills every control the save sends
                // except statute; statute keeps its current selection.
                BasicStruct obj = ut.Json2Object<BasicStruct>(jsonrtn);
                SetObjectValues(obj);
            }

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 基础设置A对象赋值
        /// </summary>
        /// <param name="bs"></param>
        private void SetObjectValues(BasicStruct bs)
        {
            // Each nested group is accessed directly: devAddress, network, rs485, storage, system,
            // location and led. The reply must contain all of them for this method to finish.
            terminal.Text = bs.devAddress.terminal;
            address.Text = bs.devAddress.address;
            // Numbers are turned into text here, and the save puts that text back without quotes.
            baudRate.Text = Convert.ToString(bs.devAddress.baudRate);

            bsc_ip.Text = bs.network.ip;
            mask.Text = bs.network.mask;
            gateway.Text = bs.network.gateway;
            mac.Text = bs.network.mac;
            connectMax.Text = Convert.ToString(bs.network.connectMax);
            // A device value of "static" selects index 0; any other value, for example "dhcp",
            // selects index 1.
            proto.SelectedIndex = bs.network.proto == "static" ? 0 : 1;

            interval.Text = Convert.ToString(bs.rs485.interval);
            faultTolerant.Text = Convert.ToString(bs.rs485.faultTolerant);
            overtime.Text = Convert.ToString(bs.rs485.overtime);
            // Code 3 selects index 0; any other value, such as 5, selects index 1.
            code.SelectedIndex = bs.rs485.code == 3 ? 0 : 1;

            infoInterval.Text = Convert.ToString(bs.storage.infoInterval);
            warnInterval.Text = Convert.ToString(bs.storage.warnInterval);
            // These device values are used directly as combo box indexes, so the device's 0, 1 and
            // 2 line up with the boxes' item positions.
            mode.SelectedIndex = bs.storage.mode;
            upload.SelectedIndex = bs.storage.upload;
            clean.SelectedIndex = bs.storage.clean;

            timeSyns.SelectedIndex = bs.system.timeSyns;
            // Restart 7 selects index 0; any other value, such as 15, selects index 1.
            restart.SelectedIndex = bs.system.restart == 7 ? 0 : 1;
            upstream.SelectedIndex = bs.system.upstream;
            mode4G.SelectedIndex = bs.system.mode4G;

            enablegps.SelectedIndex = bs.location.enabled;
            longitude.Text = bs.location.longitude;
            latitude.Text = bs.location.latitude;

            // Font size 16 selects index 0; any other size, such as 18, selects index 1.
            fontSize.SelectedIndex = bs.led.fontSize == 16 ? 0 : 1;
            displayTime.SelectedIndex = bs.led.displayTime;
        }

        /// <summary>
        /// 读取设备信息页加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs from the tab's Loaded event rather than a button, so there is no button to
            // disable and nothing after the offline call.
            string jsoncmd = "{\"type\":\"system\"}";
            string jsonrtn = cn.SendToHost(CurIP, jsoncmd, false);
            if (jsonrtn == "")
            {
                ut.Offline(this);
            }
            else
            {
                SysinfoStruct obj = ut.Json2Object<SysinfoStruct>(jsonrtn);
                // The system fields are shown in labels exactly as received. This page only reads
                // and has no matching save.
                sys_version.Content = obj.version;
                sys_state4G.Content = obj.state4G;
                sys_ethernet.Content = obj.ethernet;
                sys_storage.Content = obj.storage;
                sys_storageTime.Content = obj.storageTime;
                sys_supply.Content = obj.supply;
            }
        }

        /// <summary>
        /// 读取设备的通讯配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_ReadUpstream(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            // The upstream reply groups server, mqtt, modbusRTU and modbusTCP. Each group is
            // accessed directly below, so all four must be present.
            string jsoncmd = "{\"type\":\"upstream\"}";
            string jsonrtn = cn.SendToHost(CurIP, jsoncmd, false);
            if (jsonrtn == "")
            {
                ut.Offline(this);
                return;
            }
            else
            {
                UpstreamStruct obj = ut.Json2Object<UpstreamStruct>(jsonrtn);

                //平台参数
                us_server1addr.Text = obj.server.address1;
                // Ports arrive as numbers and are shown as text. Button_SaveUpstream sends these
                // boxes back without quotes.
                us_server1port.Text = Convert.ToString(obj.server.port1);
                us_server2addr.Text = obj.server.address2;
                us_server2port.Text = Convert.ToString(obj.server.port2);

                // The device's enabled flag is used as the combo index, and the save sends
                // SelectedIndex back, so item 0 and item 1 stand for the device's 0 and 1.
                us_mqtt_enable.SelectedIndex = obj.mqtt.enabled;
                us_mqtt_user.Text = obj.mqtt.userName;
                us_mqtt_pswd.Text = obj.mqtt.password;
                us_mqtt_intervalReport.Text = Convert.ToString(obj.mqtt.reportInterval);
                us_register.Text = obj.mqtt.register;
                us_registerResponse.Text = obj.mqtt.registerResponse;
                us_heartbeat.Text = obj.mqtt.heartbeat;
                us_hbCycle.Text = Convert.ToString(obj.mqtt.heartbeatCycle);
                us_hbResponse.Text = obj.mqtt.heartbeatResponse;
                us_lower.Text = obj.mqtt.lower;

                // Both Modbus flags use the same index-equals-value rule as the MQTT flag.
                us_useModbusRTU.SelectedIndex = obj.modbusRTU.enabled;
                us_useModbusTCP.SelectedIndex = obj.modbusTCP.enabled;
            }

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 保存设备通讯配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SaveUpstream(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            string jsoncmd = "{\"type\":\"upstream\", \"data\":{";
            // Key order differs from the read handler, which does not matter to a JSON reader.
            // Addresses and MQTT strings are placed between quotes exactly as typed, while ports,
            // reportInterval and heartbeatCycle go without quotes.
            jsoncmd += "\"server\":{\"address1\":\"" + us_server1addr.Text + "\",\"port1\":" + us_server1port.Text
                + ",\"address2\":\"" + us_server2addr.Text + "\",\"port2\":" + us_server2port.Text + "},"
                + "\"mqtt\":{\"enabled\":" + Convert.ToString(us_mqtt_enable.SelectedIndex)
                + ",\"userName\":\"" + us_mqtt_user.Text + "\",\"password\":\"" + us_mqtt_pswd.Text + "\",\"reportInterval\":" + us_mqtt_intervalReport.Text
                + ",\"register\":\"" + us_register.Text + "\",\"registerResponse\":\"" + us_registerResponse.Text
                + "\",\"lower\":\"" + us_lower.Text + "\",\"heartbeat\":\"" + us_heartbeat.Text
                + "\",\"heartbeatResponse\":\"" + us_hbResponse.Text + "\",\"heartbeatCycle\":" + us_hbCycle.Text + "},"
                + "\"modbusRTU\":{\"enabled\":" + Convert.ToString(us_useModbusRTU.SelectedIndex) + "},"
                + "\"modbusTCP\":{\"enabled\":" + Convert.ToString(us_useModbusTCP.SelectedIndex) + "}";
            // Closes data and the outer object. modbusTCP is last, so it has no trailing comma.
            jsoncmd += "}}";

            if (cn.SendToHost(CurIP, jsoncmd, true) == "")
            {
                ut.Offline(this);
                return;
            }

            MessageBox.Show(Properties.Resources.STR_WRITE_OK);

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 读取配置（距边屏）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_ReadLed(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            string jsoncmd = "{\"type\":\"led\"}";
            string jsonrtn = cn.SendToHost(CurIP, jsoncmd, false);
            if (jsonrtn == "")
            {
                ut.Offline(this);
                return;
            }
            else
            {
                LedStruct obj = ut.Json2Object<LedStruct>(jsonrtn);

                led_x.Text = Convert.ToString(obj.x);
                led_y.Text = Convert.ToString(obj.y);
                // displayTable, headerUse and footerUse are 0/1 flags shown as check boxes. A
                // value of 0 unchecks the box, and any other value, such as 1, checks it.
                led_displayTable.IsChecked = obj.displayTable == 0 ? false : true;
                led_displayNumber.Text = Convert.ToString(obj.displayNumber);
                led_columns.Text = Convert.ToString(obj.columns);
                led_refreshTime.Text = Convert.ToString(obj.refreshTime);
                led_header.Text = obj.header;
                led_headeruse.IsChecked = obj.headerUse == 0 ? false : true;
                led_footer.Text = obj.footer;
                led_footeruse.IsChecked = obj.footerUse == 0 ? false : true;
            }

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 保存配置（距边屏）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SaveLed(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            string jsoncmd = "{\"type\":\"led\", \"data\":{";
            // IsChecked is a nullable bool, so comparing it to true sends 1 only for a checked
            // box; unchecked or indeterminate sends 0. Coordinates, counts and refreshTime go
            // without quotes, while header and footer are quoted.
            jsoncmd += "\"x\":" + led_x.Text
                + ",\"y\":" + led_y.Text
                + ",\"displayTable\":" + (led_displayTable.IsChecked == true ? "1" : "0")
                + ",\"displayNumber\":" + led_displayNumber.Text
                + ",\"columns\":" + led_columns.Text
                + ",\"refreshTime\":" + led_refreshTime.Text
                + ",\"header\":\"" + led_header.Text
                + "\",\"headerUse\":" + (led_headeruse.IsChecked == true ? "1" : "0")
                + ",\"footer\":\"" + led_footer.Text
                + "\",\"footerUse\":" + (led_footeruse.IsChecked == true ? "1" : "0");
            // Closes data and the outer object after footerUse, the last key.
            jsoncmd += "}}";

            if (cn.SendToHost(CurIP, jsoncmd, true) == "")
            {
                ut.Offline(this);
                return;
            }

            MessageBox.Show(Properties.Resources.STR_WRITE_OK);

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 读取配置（告警）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_ReadAlerts(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            // The read asks for warning set number 1, and Button_SaveAlerts writes number 1, so
            // this page edits only that one set.
            string jsoncmd = "{\"type\":\"warning\", \"number\":1}";
            string jsonrtn = cn.SendToHost(CurIP, jsoncmd, false);
            if (jsonrtn == "")
            {
                ut.Offline(this);
                return;
            }
            else
            {
                AlertStruct obj = ut.Json2Object<AlertStruct>(jsonrtn);

                alert_delay.Text = Convert.ToString(obj.message.delay);
                alert_repeat.Text = Convert.ToString(obj.message.repeat);
                alert_content.Text = obj.message.content;

                alert_phone1.Text = obj.receiver.number1;
                alert_phone2.Text = obj.receiver.number2;
                alert_phone3.Text = obj.receiver.number3;
                // Each phone box is stored under the key of its own number. The save path writes
                // them back under the same keys, so both sides must change together.
                alert_phone4.Text = obj.receiver.number4;
                alert_phone5.Text = obj.receiver.number5;

                // Relay number and mode are 1-based on the device and 0-based in the combo boxes.
                // Device relay 2 selects index 1, and the save adds 1 back to send 2.
                er_number.SelectedIndex = obj.relay.number - 1;
                er_mode.SelectedIndex = obj.relay.mode - 1;
                // time and interval are shown as text here and sent back without quotes.
                er_time.Text = Convert.ToString(obj.relay.time);
                er_interval.Text = Convert.ToString(obj.relay.interval);
            }

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 保存配置（告警）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SaveAlerts(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            string jsoncmd = "{\"type\":\"warning\", \"number\":1, \"data\":{";
            // The message content and the five phone numbers go inside quotes. delay, repeat,
            // interval and time go without quotes.
            jsoncmd += "\"message\":{ \"delay\":" + alert_delay.Text
                + ",\"repeat\":" + alert_repeat.Text
                + ",\"content\":\"" + alert_content.Text + "\"},"
                + "\"receiver\":{ \"number1\":\"" + alert_phone1.Text
                + "\",\"number2\":\"" + alert_phone2.Text
                + "\",\"number3\":\"" + alert_phone3.Text
                + "\",\"number4\":\"" + alert_phone4.Text
                + "\",\"number5\":\"" + alert_phone5.Text + "\"},"
                + "\"relay\":{ \"number\":" + Convert.ToString(er_number.SelectedIndex + 1)
                + ",\"mode\":" + Convert.ToString(er_mode.SelectedIndex + 1)
                + ",\"interval\":" + er_interval.Text
                + ",\"time\":" + er_time.Text + "}";
            // Closes data and the outer object; relay is the last group.
            jsoncmd += "}}";

            if (cn.SendToHost(CurIP, jsoncmd, true) == "")
            {
                ut.Offline(this);
                return;
            }

            MessageBox.Show(Properties.Resources.STR_WRITE_OK);

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 保存通道参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SavePassage(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            // Baud rate and device type are taken from the selected ComboBoxItem's content. An
            // item showing 9600, for example, sends 9600 without quotes, so both boxes need a
            // ComboBoxItem selected.
            ComboBoxItem cbi1 = baudRate_1.SelectedItem as ComboBoxItem;
            ComboBoxItem cbi2 = type1.SelectedItem as ComboBoxItem;
            string baudRateValue = cbi1.Content.ToString();
            // type, source, properties, slot and each checkpoint's relay are sent as SelectedIndex
            // + 1, while message and repeat are sent as raw indexes. Button_ReadPassage applies
            // the opposite offsets.
            string typeName = cbi2.Content.ToString();

            // The channel number appears twice, as the request's number and inside data, both as
            // SelectedIndex + 1. Index 0 is therefore channel 1.
            string jsoncmd = "{\"type\":\"passage\", \"number\":" + Convert.ToString(number.SelectedIndex + 1) + ", \"data\":{";
            // number is the selected channel; enabled and startNumber are the values last read.
            jsoncmd += "\"number\":" + (number.SelectedIndex + 1) + ",\"enabled\":" + psEnabled + ",\"startNumber\":" + psStartNumber + ",\"passage\":{\"type\":"
                + (type.SelectedIndex + 1)
                + ",\"source\":" + (sources.SelectedIndex + 1)
                + ",\"properties\":" + (properties.SelectedIndex + 1) + "},\"rs485\":{\"slot\":"
                + (slot.SelectedIndex + 1)
                + ",\"address\":" + addr.Text
                + ",\"baudRate\":" + baudRateValue
                + ",\"register\":" + register.Text
                + ",\"number\":" + number_1.Text
                + ",\"type\":\"" + typeName
                + "\"},\"checkpoint1\":{\"name\":\"" + cp1_name.Text
                + "\",\"unit\":\"" + cp1_unit.Text
                + "\",\"upper\":" + cp1_upper.Text
                + ",\"lower\":" + cp1_lower.Text
                + ",\"a\":" + cp1_a.Text
                + ",\"b\":" + cp1_b.Text
                + ",\"difference\":" + cp1_diff.Text
                + ",\"relay\":" + (cp1_relay.SelectedIndex + 1)
                + ",\"message\":" + cp1_message.SelectedIndex
                + ",\"repeat\":" + cp1_repeat.SelectedIndex + "}"
                + ",\"checkpoint2\":{\"name\":\"" + cp2_name.Text
                + "\",\"unit\":\"" + cp2_unit.Text
                + "\",\"upper\":" + cp2_upper.Text
                + ",\"lower\":" + cp2_lower.Text
                + ",\"a\":" + cp2_a.Text
                + ",\"b\":" + cp2_b.Text
                + ",\"difference\":" + cp2_diff.Text
                + ",\"relay\":" + (cp2_relay.SelectedIndex + 1)
                + ",\"message\":" + cp2_message.SelectedIndex
                + ",\"repeat\":" + cp2_repeat.SelectedIndex + "}";
            // Closes data and the outer object. checkpoint2 is last, so it has no trailing comma.
            jsoncmd += "}}";

            if (cn.SendToHost(CurIP, jsoncmd, true) == "")
            {
                ut.Offline(this);
                return;
            }

            MessageBox.Show(Properties.Resources.STR_WRITE_OK);

            btn.IsEnabled = true;
        }

        /// <summary>
        /// 读取通道配置参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_ReadPassage(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = false;

            // Reads always ask for channel 1, whatever the channel box shows. The reply's own
            // number then selects the box.
            string jsoncmd = "{\"type\":\"passage\", \"number\":1}";
            string jsonrtn = cn.SendToHost(CurIP, jsoncmd, false);
            if (jsonrtn == "")
            {
                ut.Offline(this);
                return;
            }
            else
            {
                PsStruct obj = ut.Json2Object<PsStruct>(jsonrtn);

                number.SelectedIndex = obj.number - 1;
                // Replaces the defaults, so a later Button_SavePassage sends back the device's own
                // enabled and startNumber.
                psEnabled = obj.enabled;
                psStartNumber = obj.startNumber;

                type.SelectedIndex = obj.passage.type - 1;
                sources.SelectedIndex = obj.passage.source - 1;
                properties.SelectedIndex = obj.passage.properties - 1;

                addr.Text = Convert.ToString(obj.rs485.address);
                // 4800 selects index 0, 9600 selects index 1, and any other rate selects index 2.
                // The save sends the selected item's text instead of mapping it back, so the item
                // order must match these indexes.
                baudRate_1.SelectedIndex = (obj.rs485.baudRate == 4800 ? 0 : (obj.rs485.baudRate == 9600 ? 1 : 2));
                register.Text = Convert.ToString(obj.rs485.register);
                number_1.Text = Convert.ToString(obj.rs485.number);
                slot.SelectedIndex = obj.rs485.slot - 1;
                // The first named type selects index 0, the second selects index 1, and any other
                // name selects index 2. The save sends the selected item's text as the type.
                type1.SelectedIndex = (obj.rs485.type == "温湿度" ? 0 : (obj.rs485.type == "采集设备" ? 1 : 2));

                cp1_name.Text = obj.checkpoint1.name;
                cp1_unit.Text = obj.checkpoint1.unit;
                cp1_upper.Text = Convert.ToString(obj.checkpoint1.upper);
                cp1_lower.Text = Convert.ToString(obj.checkpoint1.lower);
                cp1_a.Text = Convert.ToString(obj.checkpoint1.a);
                cp1_b.Text = Convert.ToString(obj.checkpoint1.b);
                cp1_diff.Text = Convert.ToString(obj.checkpoint1.difference);
                // relay is 1-based on the device, so relay 1 selects index 0. message and repeat
                // are used as raw indexes, matching how Button_SavePassage sends them.
                cp1_relay.SelectedIndex = obj.checkpoint1.relay - 1;
                cp1_message.SelectedIndex = obj.checkpoint1.message;
                cp1_repeat.SelectedIndex = obj.checkpoint1.repeat;

                cp2_name.Text = obj.checkpoint2.name;
                cp2_unit.Text = obj.checkpoint2.unit;
                cp2_upper.Text = Convert.ToString(obj.checkpoint2.upper);
                cp2_lower.Text = Convert.ToString(obj.checkpoint2.lower);
                cp2_a.Text = Convert.ToString(obj.checkpoint2.a);
                cp2_b.Text = Convert.ToString(obj.checkpoint2.b);
                cp2_diff.Text = Convert.ToString(obj.checkpoint2.difference);
                // checkpoint2 follows the same offsets as checkpoint1: relay minus 1, and message
                // and repeat used unchanged.
                cp2_relay.SelectedIndex = obj.checkpoint2.relay - 1;
                cp2_message.SelectedIndex = obj.checkpoint2.message;
                cp2_repeat.SelectedIndex = obj.checkpoint2.repeat;
            }

            btn.IsEnabled = true;
        }
    }
}
