/*
 * Builds the login dialog in code and, when OK is clicked, passes the typed name and password to
 * the shared PG_SERVER2.FormMain.userDB.Login. A true result closes the dialog with
 * DialogResult.OK. A false result shows a warning and keeps the dialog open for another try.
 * Cancel and Escape close it with DialogResult.Cancel and do no check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib.Forms
{
    /// <summary>
    /// 用户登录: checks name and password against the program's user list
    /// (PG_SERVER2.FormMain.userDB). A good login sets its userLevel and closes with
    /// DialogResult.OK; a wrong one is refused and the dialog stays open.
    /// </summary>
    public class FormLogin : Form
    {
        private readonly TextBox textUser = new TextBox();
        private readonly TextBox textPassword = new TextBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public FormLogin()
        {
            Label labelUser = new Label { Text = "用户名", Location = new Point(12, 15), Size = new Size(70, 20) };
            Label labelPassword = new Label { Text = "密码", Location = new Point(12, 47), Size = new Size(70, 20) };
            textUser.Name = "textUser";
            textUser.Location = new Point(90, 12);
            textUser.Size = new Size(180, 22);
            textPassword.Name = "textPassword";
            textPassword.Location = new Point(90, 44);
            textPassword.Size = new Size(180, 22);
            textPassword.UseSystemPasswordChar = true;
            btnOK.Name = "btnOK";
            btnOK.Text = "登录";
            btnOK.Location = new Point(114, 80);
            btnOK.Size = new Size(75, 25);
            btnOK.Click += BtnOK_Click;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(195, 80);
            btnCancel.Size = new Size(75, 25);
            // Cancel closes the modal dialog through this DialogResult with no handler. btnOK has
            // no DialogResult, so a refused login does not close the form.
            btnCancel.DialogResult = DialogResult.Cancel;

            Name = "FormLogin";
            Text = "登录";
            ClientSize = new Size(284, 117);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Controls.AddRange(new Control[] { labelUser, textUser, labelPassword, textPassword, btnOK, btnCancel });
            // Enter clicks btnOK and Escape clicks btnCancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            if (PG_SERVER2.FormMain.userDB.Login(textUser.Text, textPassword.Text))
            {
                // Setting DialogResult closes a dialog shown with ShowDialog, which then returns
                // OK.
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "用户名或密码错误", "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Only the password is cleared, so the user name stays for the retry.
                textPassword.Clear();
                textPassword.Focus();
            }
        }
    }
}
