namespace PG_SERVER2
{
    partial class InstCDC
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.nCDC2FlexPort = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.nCDC1FlexPort = new System.Windows.Forms.NumericUpDown();
            this.nCDC1MainPort = new System.Windows.Forms.NumericUpDown();
            this.nCDC2MainPort = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nCDC2FlexPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCDC1FlexPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCDC1MainPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCDC2MainPort)).BeginInit();
            this.SuspendLayout();
            // 
            // nCDC2FlexPort
            // 
            this.nCDC2FlexPort.Location = new System.Drawing.Point(437, 54);
            this.nCDC2FlexPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCDC2FlexPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCDC2FlexPort.Name = "nCDC2FlexPort";
            this.nCDC2FlexPort.Size = new System.Drawing.Size(50, 21);
            this.nCDC2FlexPort.TabIndex = 35;
            this.nCDC2FlexPort.Value = new decimal(new int[] {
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
            this.label7.TabIndex = 26;
            this.label7.Text = "1# 主视  串口";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(83, 12);
            this.label8.TabIndex = 27;
            this.label8.Text = "1# 侧视  串口";
            // 
            // nCDC1FlexPort
            // 
            this.nCDC1FlexPort.Location = new System.Drawing.Point(116, 54);
            this.nCDC1FlexPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCDC1FlexPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCDC1FlexPort.Name = "nCDC1FlexPort";
            this.nCDC1FlexPort.Size = new System.Drawing.Size(50, 21);
            this.nCDC1FlexPort.TabIndex = 31;
            this.nCDC1FlexPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nCDC1MainPort
            // 
            this.nCDC1MainPort.Location = new System.Drawing.Point(116, 11);
            this.nCDC1MainPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCDC1MainPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCDC1MainPort.Name = "nCDC1MainPort";
            this.nCDC1MainPort.Size = new System.Drawing.Size(50, 21);
            this.nCDC1MainPort.TabIndex = 30;
            this.nCDC1MainPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nCDC2MainPort
            // 
            this.nCDC2MainPort.Location = new System.Drawing.Point(437, 11);
            this.nCDC2MainPort.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nCDC2MainPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nCDC2MainPort.Name = "nCDC2MainPort";
            this.nCDC2MainPort.Size = new System.Drawing.Size(50, 21);
            this.nCDC2MainPort.TabIndex = 34;
            this.nCDC2MainPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(322, 56);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(83, 12);
            this.label10.TabIndex = 29;
            this.label10.Text = "2# 侧视  串口";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(322, 14);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(83, 12);
            this.label9.TabIndex = 28;
            this.label9.Text = "2# 主视  串口";
            // 
            // InstCDC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nCDC2FlexPort);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.nCDC2MainPort);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.nCDC1FlexPort);
            this.Controls.Add(this.nCDC1MainPort);
            this.Name = "InstCDC";
            this.Size = new System.Drawing.Size(601, 86);
            this.Load += new System.EventHandler(this.InstCDC_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nCDC2FlexPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCDC1FlexPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCDC1MainPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nCDC2MainPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown nCDC2FlexPort;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown nCDC1FlexPort;
        private System.Windows.Forms.NumericUpDown nCDC1MainPort;
        private System.Windows.Forms.NumericUpDown nCDC2MainPort;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
    }
}
