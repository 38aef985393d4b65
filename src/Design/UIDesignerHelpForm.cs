/*
 * Shows a fixed-size, screen-centred dialog of usage steps with a check box and an OK button; the
 * constructor only lays the controls out, and the check box is read once, when the form closes,
 * where a ticked box writes a zero for the current user.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace evrilix.ListLabel12.Design
{
	/// <summary>
	/// The information dialog ListLabelDesigner shows when the component is placed on a form.
	/// "Do not show again" stores ListLabelShowInfoDialog = 0 under the key ListLabelDesigner reads.
	/// </summary>
	class UIDesignerHelpForm : Form
	{
		/// <summary>
		/// A field, unlike the other controls, because OnFormClosed reads Checked after the
		/// constructor has finished.
		/// </summary>
		private CheckBox m_DontShowAgain = new CheckBox();

		public UIDesignerHelpForm()
		{
			Text = "Report component";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(420, 210);

			Label info = new Label();
			info.SetBounds(12, 12, 396, 120);
			info.Text = "The report component has been added to the form. To use it:\n\n"
				+ "1. Set DataSource (and DataMember) in its smart tag or in the properties window, "
				+ "or define variables and fields in the DefineVariables and DefineFields events.\n"
				+ "2. Choose the project type, project file and destination.\n"
				+ "3. Call Design() to edit the project and Print() to print it.";

			m_DontShowAgain.SetBounds(12, 140, 396, 24);
			m_DontShowAgain.Text = "Do not show this dialog again";

			Button ok = new Button();
			ok.SetBounds(320, 172, 88, 28);
			ok.Text = "OK";
			// Setting DialogResult lets the button close a modal dialog without a Click handler;
			// AcceptButton makes Enter press it.
			ok.DialogResult = DialogResult.OK;
			AcceptButton = ok;

			Controls.AddRange(new Control[] { info, m_DontShowAgain, ok });
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (m_DontShowAgain.Checked)
			{
				// CreateSubKey opens the key, creating it when absent; the integer is stored as a
				// DWORD and the using closes the key.
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\evrilix\List & Label\.NET Component"))
					key.SetValue("ListLabelShowInfoDialog", 0);
			}
			base.OnFormClosed(e);
		}
	}
}
