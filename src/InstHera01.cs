/*
 * Shows the main and side view IP addresses of units 1 and 2 in IP boxes, copying them to and from
 * the shared configuration. Load fills the boxes through GetValues; the owner must call SetValues
 * to store edits.
 */
using System;
using System.Windows.Forms;

namespace PG_SERVER2
{
    public partial class InstHera01 : UserControl
    {
        /// <summary>
        /// Read once at construction, so both methods keep using this object even if
        /// FormMain.configvalue is later replaced.
        /// </summary>
        ConfigValue config = FormMain.configvalue;
        public InstHera01()
        {
            InitializeComponent();
        }
        private void InstHera01_Load(object sender, EventArgs e)
        {
            GetValues();
        }
        /// <summary>
        /// 主界面参数-->从机界面参数
        /// </summary>
        private void GetValues()
        {
            ipAddressControlHera2_1.Text = config.strHera01_2_1IP;
            ipAddressControlHera1_2.Text = config.strHera01_1_2IP;
            ipAddressControlHera1_1.Text = config.strHera01_1_1IP;
            ipAddressControlHera2_2.Text = config.strHera01_2_2IP;
        }
        /// <summary>
        /// 从机界面参数-->主界面参数
        /// </summary>
        public void SetValues()
        {
            config.strHera01_2_1IP = ipAddressControlHera2_1.Text;
            config.strHera01_1_2IP = ipAddressControlHera1_2.Text;
            config.strHera01_1_1IP = ipAddressControlHera1_1.Text;
            config.strHera01_2_2IP = ipAddressControlHera2_2.Text;
        }
    }
}
