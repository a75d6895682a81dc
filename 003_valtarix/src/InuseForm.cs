/*
 * Shows a fixed dialog saying a tuner resource is locked, with Override (returning
 * DialogResult.Ignore) or Cancel; LockkeyRelease hands a device pointer to the tuner library to
 * release its lock key.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace valtarix
{
	public class InuseForm : Form
	{
		private Button OverrideBtn;

		private Button CancelBtn;

		private Label MessageText;

		private Container components;

		public unsafe InuseForm()
		{
			try
			{
				InitializeComponent();
			}
			catch
			{
				// If building the controls throws, the partly built form is disposed before the
				// exception is rethrown.
				base.Dispose(true);
				throw;
			}
		}

		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
			GC.KeepAlive(this);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager manager = new ComponentResourceManager(typeof(InuseForm));
			OverrideBtn = new Button();
			CancelBtn = new Button();
			MessageText = new Label();
			SuspendLayout();
			OverrideBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			OverrideBtn.DialogResult = DialogResult.Ignore;
			OverrideBtn.Location = new Point(128, 36);
			OverrideBtn.Name = "OverrideBtn";
			OverrideBtn.Size = new Size(75, 23);
			OverrideBtn.TabIndex = 1;
			OverrideBtn.Text = "&Override";
			OverrideBtn.UseVisualStyleBackColor = true;
			CancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			CancelBtn.DialogResult = DialogResult.Cancel;
			CancelBtn.Location = new Point(209, 36);
			CancelBtn.Name = "CancelBtn";
			CancelBtn.Size = new Size(75, 23);
			CancelBtn.TabIndex = 0;
			CancelBtn.Text = "&Cancel";
			CancelBtn.UseVisualStyleBackColor = true;
			MessageText.AutoSize = true;
			MessageText.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			MessageText.Location = new Point(8, 9);
			MessageText.Name = "MessageText";
			MessageText.Size = new Size(272, 13);
			MessageText.TabIndex = 2;
			MessageText.Text = "ERROR: Resource locked by 000.000.000.000";
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(292, 69);
			Controls.Add(MessageText);
			Controls.Add(CancelBtn);
			Controls.Add(OverrideBtn);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (Icon)manager.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "InuseForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "ValtaRix Tuner In Use";
			ResumeLayout(false);
			PerformLayout();
		}

		public unsafe void LockkeyRelease(valtarix_device_t* hd)
		{
			TunerLibrary.valtarix_device_tuner_lockkey_release(hd);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					// The finally makes base disposal run even when disposing the components
					// throws.
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}
}
