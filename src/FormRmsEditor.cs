/*
 * Builds a fixed-layout dialog with a version box and labeled text boxes for left and right data
 * pitch, gate pitch, panel size and pixel resolution. OK and Cancel close the form through the
 * DialogResult set on each button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PG_SERVER2.EDITOR;

namespace PG_SERVER2
{
    public class FormRMSEditor : Form
    {
        Dictionary<Control, string> DicRMSFields;
        DataSetRecipe dsRecipePatternList;
        private Label label1;
        private Label label2;
        private Label label4;
        private Label label5;
        private TextBox txtVersion;
        private TextBox txtLEFT_Data_Pitch;
        private TextBox txtLEFT_Panel_Size_Height;
        private TextBox txtLEFT_Gate_Pitch;
        private TextBox txtLEFT_Panel_Size_Width;
        private TextBox txtRIGHT_Pixel_Res;
        private TextBox txtRIGHT_Panel_Size_Height;
        private TextBox txtRIGHT_Gate_Pitch;
        private TextBox txtRIGHT_Data_Pitch;
        private TextBox txtLEFT_Pixel_Res;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private Button BtnOK;
        private Button BtnCancel;
        private Label label3;
        private IContainer components = null;

        public FormRMSEditor()
        {
            // Every control field stays null until InitializeComponent creates it, so it must run
            // before any control is touched.
            InitializeComponent();


        }


        private void FormRMSEditor_Load(object sender, EventArgs e)
        {
          

        }

        private void BtnOK_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            // The component container is released only on managed disposal; base.Dispose then
            // disposes the form's child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab order runs down the left text boxes (5 to 9), then down the right ones (15 to 19),
        /// then OK (20) and Cancel (21).
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.txtVersion = new TextBox();
            this.txtLEFT_Data_Pitch = new TextBox();
            this.txtLEFT_Panel_Size_Height = new TextBox();
            this.txtLEFT_Gate_Pitch = new TextBox();
            this.txtLEFT_Panel_Size_Width = new TextBox();
            this.txtRIGHT_Pixel_Res = new TextBox();
            this.txtRIGHT_Panel_Size_Height = new TextBox();
            this.txtRIGHT_Gate_Pitch = new TextBox();
            this.txtRIGHT_Data_Pitch = new TextBox();
            this.txtLEFT_Pixel_Res = new TextBox();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.label9 = new Label();
            this.label10 = new Label();
            this.BtnOK = new Button();
            this.BtnCancel = new Button();
            this.label3 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(129, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(47, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "Version";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(57, 36);
            this.label2.Name = "label2";
            this.label2.Size = new Size(119, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "GAM_LEFT_Data_Pitch";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(57, 66);
            this.label4.Name = "label4";
            this.label4.Size = new Size(119, 12);
            this.label4.TabIndex = 3;
            this.label4.Text = "GAM_LEFT_Gate_Pitch";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(15, 93);
            this.label5.Name = "label5";
            this.label5.Size = new Size(161, 12);
            this.label5.TabIndex = 4;
            this.label5.Text = "GAM_LEFT_Panel_Size_Height";
            // 
            // txtVersion
            // 
            this.txtVersion.Location = new Point(187, 6);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new Size(145, 21);
            this.txtVersion.TabIndex = 5;
            // 
            // txtLEFT_Data_Pitch
            // 
            this.txtLEFT_Data_Pitch.Location = new Point(187, 33);
            this.txtLEFT_Data_Pitch.Name = "txtLEFT_Data_Pitch";
            this.txtLEFT_Data_Pitch.Size = new Size(145, 21);
            this.txtLEFT_Data_Pitch.TabIndex = 6;
            // 
            // txtLEFT_Panel_Size_Height
            // 
            this.txtLEFT_Panel_Size_Height.Location = new Point(187, 87);
            this.txtLEFT_Panel_Size_Height.Name = "txtLEFT_Panel_Size_Height";
            this.txtLEFT_Panel_Size_Height.Size = new Size(145, 21);
            this.txtLEFT_Panel_Size_Height.TabIndex = 8;
            // 
            // txtLEFT_Gate_Pitch
            // 
            this.txtLEFT_Gate_Pitch.Location = new Point(187, 60);
            this.txtLEFT_Gate_Pitch.Name = "txtLEFT_Gate_Pitch";
            this.txtLEFT_Gate_Pitch.Size = new Size(145, 21);
            this.txtLEFT_Gate_Pitch.TabIndex = 7;
            // 
            // txtLEFT_Panel_Size_Width
            // 
            this.txtLEFT_Panel_Size_Width.Location = new Point(187, 116);
            this.txtLEFT_Panel_Size_Width.Name = "txtLEFT_Panel_Size_Width";
            this.txtLEFT_Panel_Size_Width.Size = new Size(145, 21);
            this.txtLEFT_Panel_Size_Width.TabIndex = 9;
            // 
            // txtRIGHT_Pixel_Res
            // 
            this.txtRIGHT_Pixel_Res.Location = new Point(518, 116);
            this.txtRIGHT_Pixel_Res.Name = "txtRIGHT_Pixel_Res";
            this.txtRIGHT_Pixel_Res.Size = new Size(145, 21);
            this.txtRIGHT_Pixel_Res.TabIndex = 19;
            // 
            // txtRIGHT_Panel_Size_Height
            // 
            this.txtRIGHT_Panel_Size_Height.Location = new Point(518, 90);
            this.txtRIGHT_Panel_Size_Height.Name = "txtRIGHT_Panel_Size_Height";
            this.txtRIGHT_Panel_Size_Height.Size = new Size(145, 21);
            this.txtRIGHT_Panel_Size_Height.TabIndex = 18;
            // 
            // txtRIGHT_Gate_Pitch
            // 
            this.txtRIGHT_Gate_Pitch.Location = new Point(518, 63);
            this.txtRIGHT_Gate_Pitch.Name = "txtRIGHT_Gate_Pitch";
            this.txtRIGHT_Gate_Pitch.Size = new Size(145, 21);
            this.txtRIGHT_Gate_Pitch.TabIndex = 17;
            // 
            // txtRIGHT_Data_Pitch
            // 
            this.txtRIGHT_Data_Pitch.Location = new Point(518, 36);
            this.txtRIGHT_Data_Pitch.Name = "txtRIGHT_Data_Pitch";
            this.txtRIGHT_Data_Pitch.Size = new Size(145, 21);
            this.txtRIGHT_Data_Pitch.TabIndex = 16;
            // 
            // txtLEFT_Pixel_Res
            // 
            this.txtLEFT_Pixel_Res.Location = new Point(518, 6);
            this.txtLEFT_Pixel_Res.Name = "txtLEFT_Pixel_Res";
            this.txtLEFT_Pixel_Res.Size = new Size(145, 21);
            this.txtLEFT_Pixel_Res.TabIndex = 15;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(344, 90);
            this.label6.Name = "label6";
            this.label6.Size = new Size(167, 12);
            this.label6.TabIndex = 14;
            this.label6.Text = "GAM_RIGHT_Panel_Size_Height";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(386, 66);
            this.label7.Name = "label7";
            this.label7.Size = new Size(125, 12);
            this.label7.TabIndex = 13;
            this.label7.Text = "GAM_RIGHT_Gate_Pitch";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(386, 39);
            this.label8.Name = "label8";
            this.label8.Size = new Size(125, 12);
            this.label8.TabIndex = 12;
            this.label8.Text = "GAM_RIGHT_Data_Pitch";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(398, 9);
            this.label9.Name = "label9";
            this.label9.Size = new Size(113, 12);
            this.label9.TabIndex = 11;
            this.label9.Text = "GAM_LEFT_Pixel_Res";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(21, 119);
            this.label10.Name = "label10";
            this.label10.Size = new Size(155, 12);
            this.label10.TabIndex = 10;
            this.label10.Text = "GAM_LEFT_Panel_Size_Width";
            // 
            // BtnOK
            // 
            this.BtnOK.DialogResult = DialogResult.OK;
            this.BtnOK.Location = new Point(94, 168);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new Size(75, 23);
            this.BtnOK.TabIndex = 20;
            this.BtnOK.Text = "OK";
            this.BtnOK.UseVisualStyleBackColor = true;
            this.BtnOK.Click += new EventHandler(this.BtnOK_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = DialogResult.Cancel;
            this.BtnCancel.Location = new Point(431, 168);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new Size(75, 23);
            this.BtnCancel.TabIndex = 21;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(392, 119);
            this.label3.Name = "label3";
            this.label3.Size = new Size(119, 12);
            this.label3.TabIndex = 22;
            this.label3.Text = "GAM_RIGHT_Pixel_Res";
            // 
            // FormRMSEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(679, 216);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.txtRIGHT_Pixel_Res);
            this.Controls.Add(this.txtRIGHT_Panel_Size_Height);
            this.Controls.Add(this.txtRIGHT_Gate_Pitch);
            this.Controls.Add(this.txtRIGHT_Data_Pitch);
            this.Controls.Add(this.txtLEFT_Pixel_Res);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtLEFT_Panel_Size_Width);
            this.Controls.Add(this.txtLEFT_Panel_Size_Height);
            this.Controls.Add(this.txtLEFT_Gate_Pitch);
            this.Controls.Add(this.txtLEFT_Data_Pitch);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "FormRMSEditor";
            this.Text = "FormRMSEditor";
            this.Load += new EventHandler(this.FormRMSEditor_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
