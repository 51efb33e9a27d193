using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PG_SERVER2
{
    partial class InstCA410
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
            this.nCA410_2FlexPort = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.nCA410_2MainPort = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.nCA410_1FlexPort = new System.Windows.Forms.NumericUpDown();
            this.nCA410_1MainPort = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.nudCalibrationChannel = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.cbbReadMode = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_2FlexPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_2MainPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_1FlexPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_1MainPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCalibrationChannel)).BeginInit();
            this.SuspendLayout();
            // 
            // nCA410_2FlexPort
            // 
            this.nCA410_2FlexPort.Location = new System.Drawing.Point(238, 61);
            this.nCA410_2FlexPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCA410_2FlexPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCA410_2FlexPort.Name = "nCA410_2FlexPort";
            this.nCA410_2FlexPort.Size = new System.Drawing.Size(50, 21);
            this.nCA410_2FlexPort.TabIndex = 51;
            this.nCA410_2FlexPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 12);
            this.label7.TabIndex = 44;
            this.label7.Text = "1# 主视  串口";
            // 
            // nCA410_2MainPort
            // 
            this.nCA410_2MainPort.Location = new System.Drawing.Point(238, 19);
            this.nCA410_2MainPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCA410_2MainPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCA410_2MainPort.Name = "nCA410_2MainPort";
            this.nCA410_2MainPort.Size = new System.Drawing.Size(50, 21);
            this.nCA410_2MainPort.TabIndex = 50;
            this.nCA410_2MainPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 64);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(83, 12);
            this.label8.TabIndex = 45;
            this.label8.Text = "1# 侧视  串口";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(146, 22);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(83, 12);
            this.label9.TabIndex = 46;
            this.label9.Text = "2# 主视  串口";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(146, 64);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(83, 12);
            this.label10.TabIndex = 47;
            this.label10.Text = "2# 侧视  串口";
            // 
            // nCA410_1FlexPort
            // 
            this.nCA410_1FlexPort.Location = new System.Drawing.Point(92, 62);
            this.nCA410_1FlexPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCA410_1FlexPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCA410_1FlexPort.Name = "nCA410_1FlexPort";
            this.nCA410_1FlexPort.Size = new System.Drawing.Size(50, 21);
            this.nCA410_1FlexPort.TabIndex = 49;
            this.nCA410_1FlexPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nCA410_1MainPort
            // 
            this.nCA410_1MainPort.Location = new System.Drawing.Point(92, 20);
            this.nCA410_1MainPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCA410_1MainPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCA410_1MainPort.Name = "nCA410_1MainPort";
            this.nCA410_1MainPort.Size = new System.Drawing.Size(50, 21);
            this.nCA410_1MainPort.TabIndex = 48;
            this.nCA410_1MainPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(335, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 52;
            this.label1.Text = "校准通道";
            // 
            // nudCalibrationChannel
            // 
            this.nudCalibrationChannel.Location = new System.Drawing.Point(394, 19);
            this.nudCalibrationChannel.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.nudCalibrationChannel.Name = "nudCalibrationChannel";
            this.nudCalibrationChannel.Size = new System.Drawing.Size(109, 21);
            this.nudCalibrationChannel.TabIndex = 53;
            this.nudCalibrationChannel.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.nudCalibrationChannel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nudCalibrationChannel_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(335, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 54;
            this.label2.Text = "读取模式";
            // 
            // cbbReadMode
            // 
            this.cbbReadMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbReadMode.FormattingEnabled = true;
            this.cbbReadMode.Items.AddRange(new object[] {
            "默认模式",
            "快速模式"});
            this.cbbReadMode.Location = new System.Drawing.Point(394, 60);
            this.cbbReadMode.Name = "cbbReadMode";
            this.cbbReadMode.Size = new System.Drawing.Size(109, 20);
            this.cbbReadMode.TabIndex = 55;
            // 
            // InstCA410
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbbReadMode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nudCalibrationChannel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nCA410_2FlexPort);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.nCA410_2MainPort);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.nCA410_1FlexPort);
            this.Controls.Add(this.nCA410_1MainPort);
            this.Name = "InstCA410";
            this.Size = new System.Drawing.Size(629, 100);
            this.Load += new System.EventHandler(this.InstCA410_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_2FlexPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_2MainPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_1FlexPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCA410_1MainPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCalibrationChannel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.NumericUpDown nCA410_2FlexPort;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nCA410_2MainPort;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown nCA410_1FlexPort;
        private System.Windows.Forms.NumericUpDown nCA410_1MainPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudCalibrationChannel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbbReadMode;
    }

}
