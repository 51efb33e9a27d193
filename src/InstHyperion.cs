/*
 * Binds the Hyperion settings panel to the shared FormMain.configvalue object: Load fills the four
 * SBW lists with the SBW enum's names and then copies the stored ports and SBW indices into the
 * controls, while SetValues, called from outside, writes them back. SBW choices are stored as list
 * indices in Enum.GetNames order.
 */
using System;
using System.Windows.Forms;

namespace PG_SERVER2
{
    public partial class InstHyperion : UserControl
    {
        public InstHyperion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取配置参数
        /// </summary>
        private void GetValues()
        {
            var valueCfg = FormMain.configvalue;

            nHyp1MainPort.Value = valueCfg.nHyp1MainPort;
            nHyp2MainPort.Value = valueCfg.nHyp2MainPort;

            nHyp1FlexPort.Value = valueCfg.nHyp1FlexPort;
            nHyp2FlexPort.Value = valueCfg.nHyp2FlexPort;

            // A stored index of -1 clears the selection; an index at or past the number of enum
            // names throws.
            cmbHypFlexPort30SBW.SelectedIndex = valueCfg.nHypFlexPort30SWB;
            cmbHypFlexPort45SBW.SelectedIndex = valueCfg.nHypFlexPort45SWB;
            cmbHypFlexPort60SBW.SelectedIndex = valueCfg.nHypFlexPort60SWB;
            cmbHypMainPortSBW.SelectedIndex = valueCfg.nHypMainPortSBW;
        }

        /// <summary>
        /// 保存配置参数
        /// </summary>
        public void SetValues()
        {
            var valueCfg = FormMain.configvalue;

            valueCfg.nHyp1MainPort = (int)nHyp1MainPort.Value;
            valueCfg.nHyp2MainPort = (int)nHyp2MainPort.Value;

            valueCfg.nHyp1FlexPort = (int)nHyp1FlexPort.Value;
            valueCfg.nHyp2FlexPort = (int)nHyp2FlexPort.Value;

            // These combo boxes accept typed text, so SelectedIndex can be -1 and is saved that
            // way.
            valueCfg.nHypFlexPort60SWB = cmbHypFlexPort60SBW.SelectedIndex;
            valueCfg.nHypFlexPort45SWB = cmbHypFlexPort45SBW.SelectedIndex;
            valueCfg.nHypFlexPort30SWB = cmbHypFlexPort30SBW.SelectedIndex;
            valueCfg.nHypMainPortSBW = cmbHypMainPortSBW.SelectedIndex;
        }

        private void InstHyperion_Load(object sender, EventArgs e)
        {
            // The lists must be filled first, because setting SelectedIndex on an empty combo box
            // throws for any index other than -1.
            LoadDefaultSBW();
            GetValues();
        }

        private void LoadDefaultSBW()
        {
            string[] items = Enum.GetNames(typeof(PG_SERVER2.INST.Hyperion.SBW));
            cmbHypFlexPort60SBW.Items.AddRange(items);
            cmbHypFlexPort45SBW.Items.AddRange(items);
            cmbHypFlexPort30SBW.Items.AddRange(items);
            cmbHypMainPortSBW.Items.AddRange(items);
        }
    }

}
