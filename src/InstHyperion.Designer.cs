using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PG_SERVER2
{
    partial class InstHyperion
    {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.nHyp2FlexPort = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.nHyp2MainPort = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.nHyp1FlexPort = new System.Windows.Forms.NumericUpDown();
            this.nHyp1MainPort = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbHypMainPortSBW = new System.Windows.Forms.ComboBox();
            this.cmbHypFlexPort30SBW = new System.Windows.Forms.ComboBox();
            this.cmbHypFlexPort45SBW = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbHypFlexPort60SBW = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nHyp2FlexPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nHyp2MainPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nHyp1FlexPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nHyp1MainPort)).BeginInit();
            this.SuspendLayout();
            // 
            // nHyp2FlexPort
            // 
            this.nHyp2FlexPort.Location = new System.Drawing.Point(238, 53);
            this.nHyp2FlexPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nHyp2FlexPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nHyp2FlexPort.Name = "nHyp2FlexPort";
            this.nHyp2FlexPort.Size = new System.Drawing.Size(50, 21);
            this.nHyp2FlexPort.TabIndex = 43;
            this.nHyp2FlexPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 14);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 12);
            this.label7.TabIndex = 36;
            this.label7.Text = "1# 主视  串口";
            // 
            // nHyp2MainPort
            // 
            this.nHyp2MainPort.Location = new System.Drawing.Point(238, 11);
            this.nHyp2MainPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nHyp2MainPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nHyp2MainPort.Name = "nHyp2MainPort";
            this.nHyp2MainPort.Size = new System.Drawing.Size(50, 21);
            this.nHyp2MainPort.TabIndex = 42;
            this.nHyp2MainPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(83, 12);
            this.label8.TabIndex = 37;
            this.label8.Text = "1# 侧视  串口";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(148, 14);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(83, 12);
            this.label9.TabIndex = 38;
            this.label9.Text = "2# 主视  串口";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(148, 56);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(83, 12);
            this.label10.TabIndex = 39;
            this.label10.Text = "2# 侧视  串口";
            // 
            // nHyp1FlexPort
            // 
            this.nHyp1FlexPort.Location = new System.Drawing.Point(90, 54);
            this.nHyp1FlexPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nHyp1FlexPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nHyp1FlexPort.Name = "nHyp1FlexPort";
            this.nHyp1FlexPort.Size = new System.Drawing.Size(50, 21);
            this.nHyp1FlexPort.TabIndex = 41;
            this.nHyp1FlexPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nHyp1MainPort
            // 
            this.nHyp1MainPort.Location = new System.Drawing.Point(90, 12);
            this.nHyp1MainPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nHyp1MainPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nHyp1MainPort.Name = "nHyp1MainPort";
            this.nHyp1MainPort.Size = new System.Drawing.Size(50, 21);
            this.nHyp1MainPort.TabIndex = 40;
            this.nHyp1MainPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(306, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 12);
            this.label1.TabIndex = 44;
            this.label1.Text = "主视SBW";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(288, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 45;
            this.label2.Text = "侧视30 SWB";
            // 
            // cmbHypMainPortSBW
            // 
            this.cmbHypMainPortSBW.FormattingEnabled = true;
            this.cmbHypMainPortSBW.Location = new System.Drawing.Point(355, 11);
            this.cmbHypMainPortSBW.Name = "cmbHypMainPortSBW";
            this.cmbHypMainPortSBW.Size = new System.Drawing.Size(77, 20);
            this.cmbHypMainPortSBW.TabIndex = 46;
            // 
            // cmbHypFlexPort30SBW
            // 
            this.cmbHypFlexPort30SBW.FormattingEnabled = true;
            this.cmbHypFlexPort30SBW.Location = new System.Drawing.Point(355, 52);
            this.cmbHypFlexPort30SBW.Name = "cmbHypFlexPort30SBW";
            this.cmbHypFlexPort30SBW.Size = new System.Drawing.Size(77, 20);
            this.cmbHypFlexPort30SBW.TabIndex = 47;
            // 
            // cmbHypFlexPort45SBW
            // 
            this.cmbHypFlexPort45SBW.FormattingEnabled = true;
            this.cmbHypFlexPort45SBW.Location = new System.Drawing.Point(511, 13);
            this.cmbHypFlexPort45SBW.Name = "cmbHypFlexPort45SBW";
            this.cmbHypFlexPort45SBW.Size = new System.Drawing.Size(77, 20);
            this.cmbHypFlexPort45SBW.TabIndex = 49;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(438, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 48;
            this.label3.Text = "侧视45 SWB";
            // 
            // cmbHypFlexPort60SBW
            // 
            this.cmbHypFlexPort60SBW.FormattingEnabled = true;
            this.cmbHypFlexPort60SBW.Location = new System.Drawing.Point(511, 53);
            this.cmbHypFlexPort60SBW.Name = "cmbHypFlexPort60SBW";
            this.cmbHypFlexPort60SBW.Size = new System.Drawing.Size(77, 20);
            this.cmbHypFlexPort60SBW.TabIndex = 51;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(438, 57);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 50;
            this.label4.Text = "侧视60 SWB";
            // 
            // InstHyperion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbHypFlexPort60SBW);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbHypFlexPort45SBW);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbHypFlexPort30SBW);
            this.Controls.Add(this.cmbHypMainPortSBW);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nHyp2FlexPort);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.nHyp2MainPort);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.nHyp1FlexPort);
            this.Controls.Add(this.nHyp1MainPort);
            this.Name = "InstHyperion";
            this.Size = new System.Drawing.Size(601, 103);
            this.Load += new System.EventHandler(this.InstHyperion_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nHyp2FlexPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nHyp2MainPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nHyp1FlexPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nHyp1MainPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.NumericUpDown nHyp2FlexPort;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nHyp2MainPort;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown nHyp1FlexPort;
        private System.Windows.Forms.NumericUpDown nHyp1MainPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbHypMainPortSBW;
        private System.Windows.Forms.ComboBox cmbHypFlexPort30SBW;
        private System.Windows.Forms.ComboBox cmbHypFlexPort45SBW;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbHypFlexPort60SBW;
        private System.Windows.Forms.Label label4;
    }

}
