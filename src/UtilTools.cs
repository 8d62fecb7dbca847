/*
 * Small helpers shared by the windows for appending text to a TextBox, measuring zero-terminated
 * byte buffers, turning JSON into objects and reporting a lost connection.
 */
using System;
using System.Windows.Controls;
using System.Web.Script.Serialization;
using System.Windows;


namespace MELVIFEN
{
    class UtilTools
    {
        private static void showmsg(string str, bool isTextBox)
        {
            
        }
        //
        //用于发送和响应按钮的即时返回信息
        //

        public void showprocess(object sender, String str)
        {

            (sender as System.Windows.Controls.TextBox).Text = ((sender as System.Windows.Controls.TextBox).Text) + str + "\n";

        }
        //获取byte[]的实长
        public int GetByteActualLength(byte[] b)
        {
            // Returns the index of the first zero byte, or the full length if there is none. For
            // example, {0x41, 0x42, 0, 0} gives 2, so any data after an embedded zero is dropped.
            int i = 0;
            for (; i < b.Length; i++)
            {
                if (b[i] == '\0')
                {
                    break;
                }
            }
            return i;
        }
        //将json字符串转换为对应的结构体实例
        public T Json2Object<T>(string jsonString)
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            // Throws on malformed JSON; properties with no matching key keep their default values.
            return jss.Deserialize<T>(jsonString);
        }
        //连接失败退出
        public void Offline(MainWindow obj)
        {
            MessageBox.Show(MELVIFEN.Properties.Resources.STR_HAVE_OFFLINE);
            // The message box blocks, so the window closes only after the user dismisses the
            // message.
            obj.Close();
        }
              
    }
}
