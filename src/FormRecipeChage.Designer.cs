namespace PG_SERVER2
{
    partial class FormRecipeChage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TextModel = new System.Windows.Forms.TextBox();
            this.CmbModel = new System.Windows.Forms.ComboBox();
            this.BtnLoad = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.progressBarSample = new System.Windows.Forms.ProgressBar();
            this.timerAutoDownload = new System.Windows.Forms.Timer(this.components);
            this.dataGridViewRecipe = new System.Windows.Forms.DataGridView();
            this.chkAutoRecipe = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRecipe)).BeginInit();
            this.SuspendLayout();
            // 
            // TextModel
            // 
            this.TextModel.Location = new System.Drawing.Point(12, 12);
            this.TextModel.Name = "TextModel";
            this.TextModel.ReadOnly = true;
            this.TextModel.Size = new System.Drawing.Size(313, 21);
            this.TextModel.TabIndex = 0;
            this.TextModel.Text = "Model ";
            // 
            // CmbModel
            // 
            this.CmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CmbModel.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CmbModel.FormattingEnabled = true;
            this.CmbModel.Location = new System.Drawing.Point(12, 39);
            this.CmbModel.Name = "CmbModel";
            this.CmbModel.Size = new System.Drawing.Size(313, 24);
            this.CmbModel.TabIndex = 1;
            this.CmbModel.SelectedIndexChanged += new System.EventHandler(this.CmbModel_SelectedIndexChanged);
            // 
            // BtnLoad
            // 
            this.BtnLoad.Location = new System.Drawing.Point(337, 41);
            this.BtnLoad.Name = "BtnLoad";
            this.BtnLoad.Size = new System.Drawing.Size(75, 23);
            this.BtnLoad.TabIndex = 3;
            this.BtnLoad.Text = "确定";
            this.BtnLoad.UseVisualStyleBackColor = true;
            this.BtnLoad.Click += new System.EventHandler(this.BtnDownLoad_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Location = new System.Drawing.Point(337, 71);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 23);
            this.BtnCancel.TabIndex = 4;
            this.BtnCancel.Text = "取消";
            this.BtnCancel.UseVisualStyleBackColor = true;
            this.BtnCancel.Visible = false;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // progressBarSample
            // 
            this.progressBarSample.Location = new System.Drawing.Point(12, 69);
            this.progressBarSample.Name = "progressBarSample";
            this.progressBarSample.Size = new System.Drawing.Size(313, 23);
            this.progressBarSample.TabIndex = 5;
            this.progressBarSample.Visible = false;
            // 
            // timerAutoDownload
            // 
            this.timerAutoDownload.Interval = 100;
            this.timerAutoDownload.Tick += new System.EventHandler(this.BtnDownLoad_Click);
            // 
            // dataGridViewRecipe
            // 
            this.dataGridViewRecipe.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRecipe.Location = new System.Drawing.Point(12, 100);
            this.dataGridViewRecipe.Name = "dataGridViewRecipe";
            this.dataGridViewRecipe.RowTemplate.Height = 23;
            this.dataGridViewRecipe.RowTemplate.ReadOnly = true;
            this.dataGridViewRecipe.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRecipe.Size = new System.Drawing.Size(313, 368);
            this.dataGridViewRecipe.TabIndex = 6;
            // 
            // chkAutoRecipe
            // 
            this.chkAutoRecipe.AutoSize = true;
            this.chkAutoRecipe.Location = new System.Drawing.Point(337, 17);
            this.chkAutoRecipe.Name = "chkAutoRecipe";
            this.chkAutoRecipe.Size = new System.Drawing.Size(84, 16);
            this.chkAutoRecipe.TabIndex = 14;
            this.chkAutoRecipe.Text = "自动Recipe";
            this.chkAutoRecipe.UseVisualStyleBackColor = true;
            this.chkAutoRecipe.CheckedChanged += new System.EventHandler(this.chkAutoRecipe_CheckedChanged);
            // 
            // FormRecipeChage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 480);
            this.Controls.Add(this.chkAutoRecipe);
            this.Controls.Add(this.dataGridViewRecipe);
            this.Controls.Add(this.progressBarSample);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnLoad);
            this.Controls.Add(this.CmbModel);
            this.Controls.Add(this.TextModel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormRecipeChage";
            this.Text = "切换 Recipe";
            this.Load += new System.EventHandler(this.RecipeChage_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormRecipeChage_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRecipe)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox TextModel;
        private System.Windows.Forms.ComboBox CmbModel;
        private System.Windows.Forms.Button BtnLoad;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.ProgressBar progressBarSample;
        private System.Windows.Forms.DataGridView dataGridViewRecipe;
        private System.Windows.Forms.CheckBox chkAutoRecipe;
        public System.Windows.Forms.Timer timerAutoDownload;
    }
}
