/*
 * Plain data classes with no logic of their own, holding device records and configuration sections
 * as objects shaped like JSON. When UtilTools.Json2Object turns a JSON string into one of these
 * types, the property names act as the JSON keys. Renaming a property therefore stops its key from
 * being filled, and the property keeps its default of null or 0. The top-level types nest the
 * smaller classes as properties, in the same way that the JSON objects nest.
 */
namespace MELVIFEN
{
    //温控器响应主机搜索请求时的应答
    //
    //主机响应应答的协议数据范例：
    //
    //{"EQIP":"192.168.182.70","EQNAME":"LORLERIO_2010509BK_186F9","MACADDR":"ff:ff:ff:ff:ff:ff","VER":"6.10.509"}
    //
    //{"EQIP":"192.168.182.70","EQNAME":"LORLERIO_2010509BK_186F9","MACADDR":"ff:ff:ff:ff:ff:ff","VER":"6.10.509"}
    //
    public class HostData
    {
        /// <summary>
        /// The login scan fills only EQIP and sets the other three to "N/A", because a bare TCP
        /// connect yields no name, MAC or version.
        /// </summary>
        public string EQIP { get; set; }
        public string EQNAME { get; set; }
        public string MACADDR { get; set; }
        public string VER { get; set; }

    }
   //添加设备界面中由搜索产生的列表的实体类
    public class SearchRes
    {
        /// <summary>
        /// Holds the same four values as HostData but under different property names, so the two
        /// types cannot be filled from the same JSON keys.
        /// </summary>
        public string ip { get; set; }
        public string name { get; set; }
        public string mac { get; set; }
        public string version { get; set; }
    }

    ///
    /// 以下为object.cfg配置文件中的键值对名称及类型
    /// c#采用json2csharp方式导入，
    /// 与json结构不同之处：下级模块统一采用两个字母译出的字符串加上传统操作词命名，
    /// 脚本解析方式采用扫描Struct文件法，大小写敏感
    public class BasicStruct
    {
        /// <summary>
        /// Each section is a separate object, so a section missing from the JSON leaves its
        /// property null. Callers must check for null before reading the section's fields.
        /// </summary>
        public bs_devAddress devAddress { get; set; }
        public bs_rs485 rs485 { get; set; }
        public bs_network network { get; set; }
        public bs_storage storage { get; set; }
        public bs_system system { get; set; }
        public bs_led led { get; set; }
        public bs_location location { get; set; }
        
    }
    public class bs_devAddress
    {
        public string terminal { get; set; }
        public string address { get; set; }
        public int baudRate { get; set; }
    }
    public class bs_rs485
    {
        public string statute { get; set; }
        public int interval { get; set; }
        public int faultTolerant { get; set; }
        public int overtime { get; set; }
        public int code { get; set; }
    }
    public class bs_network
    {
        public string ip { get; set; }
        public string mask { get; set; }
        public string gateway { get; set; }
        public string mac { get; set; }
        public string proto { get; set; }
        public int connectMax { get; set; }
    }
    public class bs_storage
    {
        public int mode { get; set; }
        public int upload { get; set; }
        public int warnInterval { get; set; }
        public int infoInterval { get; set; }
        public int clean { get; set; }
    }
    public class bs_system
    {
        public int timeSyns { get; set; }
        public int restart { get; set; }
        public int upstream { get; set; }
        public int mode4G { get; set; }
    }
    public class bs_led
    {
        public int fontSize { get; set; }
        public int displayTime { get; set; }
    }
    public class bs_location
    {
        public int enabled { get; set; }
        public string longitude { get; set; }
        public string latitude { get; set; }
    }

    //通道配置以及类型定义
    public class PsStruct
    {
        public int number { get; set; }
        public int enabled { get; set; }
        public int startNumber { get; set; }
        /// <summary>
        /// Both checkpoints share the ps_checkpoint type, so any change to that class affects
        /// checkpoint1 and checkpoint2 alike.
        /// </summary>
        public ps_passage passage { get; set; }
        public ps_rs485 rs485 { get; set; }
        public ps_checkpoint checkpoint1 { get; set; }
        public ps_checkpoint checkpoint2 { get; set; }
    }
    public class ps_passage
    {
        public int type { get; set; }
        public int source { get; set; }
        public int properties { get; set; }
    }
    public class ps_rs485
    {
        /// <summary>
        /// This class has a different shape from bs_rs485 despite the shared suffix, so channel
        /// JSON must use these keys rather than the keys of the basic section.
        /// </summary>
        public int slot { get; set; }
        public int address { get; set; }
        public int baudRate { get; set; }
        public int register { get; set; }
        public int number { get; set; }
        public string type { get; set; }
    }
    public class ps_checkpoint
    {
        public string name { get; set; }
        public string unit { get; set; }
        public int upper { get; set; }
        public int lower { get; set; }
        public int a { get; set; }
        public int b { get; set; }
        public int difference { get; set; }
        public int relay { get; set; }
        public int message { get; set; }
        public int repeat { get; set; }
    }
    //告警配置及类型定义
    public class AlertStruct
    {

        public as_message message { get; set; }
        public as_receiver receiver { get; set; }
        public as_relay relay { get; set; }
    }
    public class as_message
    {
        public int delay { get; set; }
        public int repeat { get; set; }
        public string content { get; set; }
    }
    public class as_receiver
    {
        /// <summary>
        /// There are exactly five fixed receiver slots rather than a list, so the JSON must carry
        /// number1 to number5 as separate keys, and a sixth receiver has nowhere to go.
        /// </summary>
        public string number1 { get; set; }
        public string number2 { get; set; }
        public string number3 { get; set; }
        public string number4 { get; set; }
        public string number5 { get; set; }
    }
    public class as_relay
    {
        public int number { get; set; }
        public int mode { get; set; }
        public int interval { get; set; }
        public int time { get; set; }
    }
    //LED屏幕配置 及类型定义
    public class LedStruct
    {

        public int x { get; set; }
        public int y { get; set; }
        public int displayTable { get; set; }
        public int displayNumber { get; set; }
        public int columns { get; set; }
        public int refreshTime { get; set; }
        public string header { get; set; }
        public string footer { get; set; }
        public int headerUse { get; set; }
        public int footerUse { get; set; }
    }
    //组网推送配置及类型定义   
    
    public class UpstreamStruct
    {
      
        public us_server server { get; set; }
        public us_mqtt mqtt { get; set; }
        /// <summary>
        /// modbusRTU and modbusTCP share enabledSt, so each of them carries only its enabled value.
        /// </summary>
        public enabledSt modbusRTU { get; set; }
        public enabledSt modbusTCP { get; set; }
    }
    public class us_server
    {
        public string address1 { get; set; }
        public int port1 { get; set; }
        public string address2 { get; set; }
        public int port2 { get; set; }
    }
    public class us_mqtt
    {
        public int enabled { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
        public int reportInterval { get; set; }
        public string register { get; set; }
        public string registerResponse { get; set; }
        public string lower { get; set; }
        public string heartbeat { get; set; }
        public string heartbeatResponse { get; set; }
        public int heartbeatCycle { get; set; }
    }
    public class enabledSt
    {
        public int enabled { get; set; }
    }
    //系统状态类型定义（只读） http://192.168.x.xx/GetConfigVal?file=sysinfo.cfg
    public class SysinfoStruct
    {
        /// <summary>
        /// Only storageTime is numeric; every other status field is kept as a string.
        /// </summary>
        public string version { get; set; }
        public string state4G { get; set; }
        public string ethernet { get; set; }
        public string storage { get; set; }
        public int storageTime { get; set; }
        public string supply { get; set; }
    }
}
