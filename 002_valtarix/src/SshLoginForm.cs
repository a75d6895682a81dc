using System.Drawing;
using System.Windows.Forms;

namespace valtarix
{
	/// <summary>
	/// Asks for the NAS's SSH login, filled with the values given.
	/// </summary>
	public class SshLoginForm : Form
	{
		private TextBox UsernameText;
		private TextBox PasswordText;

		public string Username
		{
			get { return UsernameText.Text; }
		}

		public string Password
		{
			get { return PasswordText.Text; }
		}

		public SshLoginForm(string Username, string Password)
		{
			Label UsernameLabel = new Label { Text = "Username:", Location = new Point(12, 15), AutoSize = true };
			UsernameText = new TextBox { Name = "UsernameText", Text = Username, Location = new Point(90, 12), Width = 180 };
			Label PasswordLabel = new Label { Text = "Password:", Location = new Point(12, 45), AutoSize = true };
			PasswordText = new TextBox { Name = "PasswordText", Text = Password, Location = new Point(90, 42), Width = 180, UseSystemPasswordChar = true };
			Button OkButton = new Button { Name = "OkButton", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(114, 78) };
			Button CancelBtn = new Button { Name = "CancelBtn", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 78) };

			Controls.AddRange(new Control[] { UsernameLabel, UsernameText, PasswordLabel, PasswordText, OkButton, CancelBtn });
			AcceptButton = OkButton;
			CancelButton = CancelBtn;
			ClientSize = new Size(284, 113);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "SSH Login";
		}
	}
}
