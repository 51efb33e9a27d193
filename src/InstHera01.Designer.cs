namespace PG_SERVER2
{
    partial class InstHera01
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
            this.label7 = new System.Windows.Forms.Label();
            this.ipAddressControlHera1_1 = new IPAddressControlLib.IPAddressControl();
            this.label8 = new System.Windows.Forms.Label();
            this.ipAddressControlHera1_2 = new IPAddressControlLib.IPAddressControl();
            this.label9 = new System.Windows.Forms.Label();
            this.ipAddressControlHera2_1 = new IPAddressControlLib.IPAddressControl();
            this.label10 = new System.Windows.Forms.Label();
            this.ipAddressControlHera2_2 = new IPAddressControlLib.IPAddressControl();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(38, 16);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(47, 12);
            this.label7.TabIndex = 2;
            this.label7.Text = "1# 主视";
            // 
            // ipAddressControlHera1_1
            // 
            this.ipAddressControlHera1_1.AllowInternalTab = false;
            this.ipAddressControlHera1_1.AutoHeight = true;
            this.ipAddressControlHera1_1.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControlHera1_1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControlHera1_1.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressControlHera1_1.Location = new System.Drawing.Point(149, 13);
            this.ipAddressControlHera1_1.MinimumSize = new System.Drawing.Size(96, 21);
            this.ipAddressControlHera1_1.Name = "ipAddressControlHera1_1";
            this.ipAddressControlHera1_1.ReadOnly = false;
            this.ipAddressControlHera1_1.Size = new System.Drawing.Size(146, 21);
            this.ipAddressControlHera1_1.TabIndex = 3;
            this.ipAddressControlHera1_1.Text = "...";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(38, 52);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(47, 12);
            this.label8.TabIndex = 4;
            this.label8.Text = "1# 侧视";
            // 
            // ipAddressControlHera1_2
            // 
            this.ipAddressControlHera1_2.AllowInternalTab = false;
            this.ipAddressControlHera1_2.AutoHeight = true;
            this.ipAddressControlHera1_2.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControlHera1_2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControlHera1_2.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressControlHera1_2.Location = new System.Drawing.Point(149, 49);
            this.ipAddressControlHera1_2.MinimumSize = new System.Drawing.Size(96, 21);
            this.ipAddressControlHera1_2.Name = "ipAddressControlHera1_2";
            this.ipAddressControlHera1_2.ReadOnly = false;
            this.ipAddressControlHera1_2.Size = new System.Drawing.Size(146, 21);
            this.ipAddressControlHera1_2.TabIndex = 5;
            this.ipAddressControlHera1_2.Text = "...";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(325, 16);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(47, 12);
            this.label9.TabIndex = 6;
            this.label9.Text = "2# 主视";
            // 
            // ipAddressControlHera2_1
            // 
            this.ipAddressControlHera2_1.AllowInternalTab = false;
            this.ipAddressControlHera2_1.AutoHeight = true;
            this.ipAddressControlHera2_1.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControlHera2_1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControlHera2_1.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressControlHera2_1.Location = new System.Drawing.Point(434, 13);
            this.ipAddressControlHera2_1.MinimumSize = new System.Drawing.Size(96, 21);
            this.ipAddressControlHera2_1.Name = "ipAddressControlHera2_1";
            this.ipAddressControlHera2_1.ReadOnly = false;
            this.ipAddressControlHera2_1.Size = new System.Drawing.Size(146, 21);
            this.ipAddressControlHera2_1.TabIndex = 7;
            this.ipAddressControlHera2_1.Text = "...";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(325, 53);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(47, 12);
            this.label10.TabIndex = 8;
            this.label10.Text = "2# 侧视";
            // 
            // ipAddressControlHera2_2
            // 
            this.ipAddressControlHera2_2.AllowInternalTab = false;
            this.ipAddressControlHera2_2.AutoHeight = true;
            this.ipAddressControlHera2_2.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControlHera2_2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControlHera2_2.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ipAddressControlHera2_2.Location = new System.Drawing.Point(434, 49);
            this.ipAddressControlHera2_2.MinimumSize = new System.Drawing.Size(96, 21);
            this.ipAddressControlHera2_2.Name = "ipAddressControlHera2_2";
            this.ipAddressControlHera2_2.ReadOnly = false;
            this.ipAddressControlHera2_2.Size = new System.Drawing.Size(146, 21);
            this.ipAddressControlHera2_2.TabIndex = 9;
            this.ipAddressControlHera2_2.Text = "...";
            // 
            // InstHera01
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ipAddressControlHera2_2);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.ipAddressControlHera2_1);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.ipAddressControlHera1_1);
            this.Controls.Add(this.ipAddressControlHera1_2);
            this.Controls.Add(this.label8);
            this.Name = "InstHera01";
            this.Size = new System.Drawing.Size(626, 88);
            this.Load += new System.EventHandler(this.InstHera01_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label7;
        private IPAddressControlLib.IPAddressControl ipAddressControlHera1_1;
        private System.Windows.Forms.Label label8;
        private IPAddressControlLib.IPAddressControl ipAddressControlHera1_2;
        private System.Windows.Forms.Label label9;
        private IPAddressControlLib.IPAddressControl ipAddressControlHera2_1;
        private System.Windows.Forms.Label label10;
        private IPAddressControlLib.IPAddressControl ipAddressControlHera2_2;
    }
}
