/*
 * Shows the main and side serial port numbers of units 1 and 2 in spin boxes, copying them to and
 * from FormMain.configvalue. Load fills the boxes through GetValues; the owner must call SetValues
 * to store edits.
 */
using System;
using System.Windows.Forms;

namespace PG_SERVER2
{
    public partial class InstCDC : UserControl
    {

        public InstCDC()
        {
            InitializeComponent();
        }
        private void InstCDC_Load(object sender, EventArgs e)
        {
            GetValues();
        }
        /// <summary>
        /// 主界面参数-->从机界面参数
        /// </summary>
        private void GetValues()
        {
            ConfigValue conf = FormMain.configvalue;
            // Each box allows only 1 to 20, so a stored port outside that range throws here.
            nCDC1MainPort.Value = conf.nCDC1MainPort;
            nCDC2MainPort.Value = conf.nCDC2MainPort;
            nCDC1FlexPort.Value = conf.nCDC1FlexPort;
            nCDC2FlexPort.Value = conf.nCDC2FlexPort;
        }
        /// <summary>
        /// 从机界面参数-->主界面参数
        /// </summary>
        public void SetValues()
        {
            ConfigValue conf = FormMain.configvalue;

            conf.nCDC1MainPort = (int)nCDC1MainPort.Value;
            conf.nCDC2MainPort = (int)nCDC2MainPort.Value;

            conf.nCDC1FlexPort = (int)nCDC1FlexPort.Value;
            conf.nCDC2FlexPort = (int)nCDC2FlexPort.Value;
        }
    }
}
