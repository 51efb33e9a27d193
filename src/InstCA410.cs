/*
 * Binds the CA410 settings panel to the shared FormMain.configvalue object: on Load it copies the
 * stored ports, calibration channel and read mode into its inputs, and the host calls SetValues to
 * write edited values back to that object.
 */
using System;
using System.Windows.Forms;

namespace PG_SERVER2
{
    public partial class InstCA410 : UserControl
    {
        public InstCA410()
        {
            InitializeComponent();
        }

        private void InstCA410_Load(object sender, EventArgs e)
        {
            LoadDefaultSBW();
            GetValues();
        }

        private void LoadDefaultSBW()
        {
        }

        /// <summary>
        /// 获取配置参数
        /// </summary>
        private void GetValues()
        {
            var valueCfg = FormMain.configvalue;

            // Stored ports outside the designer's 1 to 20 range, or a channel outside 0 to 99,
            // make the NumericUpDown setter throw.
            nCA410_1MainPort.Value = valueCfg.nCA410_1MainPort;
            nCA410_2MainPort.Value = valueCfg.nCA410_2MainPort;
            nCA410_1FlexPort.Value = valueCfg.nCA410_1FlexPort;
            nCA410_2FlexPort.Value = valueCfg.nCA410_2FlexPort;
            nudCalibrationChannel.Value = valueCfg.Ca410CalibrationChannel;
            cbbReadMode.SelectedIndex = valueCfg.Ca410ReadMode ? 1 : 0;
        }

        /// <summary>
        /// 保存配置参数
        /// </summary>
        public void SetValues()
        {
            var valueCfg = FormMain.configvalue;

            valueCfg.nCA410_1MainPort = (int)nCA410_1MainPort.Value;
            valueCfg.nCA410_2MainPort = (int)nCA410_2MainPort.Value;

            valueCfg.nCA410_1FlexPort = (int)nCA410_1FlexPort.Value;
            valueCfg.nCA410_2FlexPort = (int)nCA410_2FlexPort.Value;

            valueCfg.Ca410CalibrationChannel = (int)nudCalibrationChannel.Value;
            // Any index but 1, including -1 when nothing is selected, is saved as false.
            valueCfg.Ca410ReadMode = cbbReadMode.SelectedIndex == 1 ? true : false;
        }

        private void nudCalibrationChannel_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallowing '.' keeps the channel entry to whole numbers.
            if (e.KeyChar == '.')
                e.Handled = true;
        }
    }

}
