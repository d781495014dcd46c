/*
 * Lets the user choose a VIDEO_TS folder and a drive, and passes them, with the eject and
 * compatibility options, to the embedded BurnDVDVideo control that performs the burn. Main stores
 * the command-line arguments in a static field before the form runs, so the Load handler can take
 * the first one as the starting folder. Load also fills the drive list from the control and reads
 * the registry to set the shell integration box. Each option box pushes its value into the control
 * when it changes. The Burn button checks the folder and the drive, then calls SetDrive before
 * StartBurn.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace NeroBurner
{
	public class frmBurn : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnBurn;
		private System.Windows.Forms.TextBox txtDVDFolder;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.ComboBox cmbDrives;
		private System.Windows.Forms.CheckBox cbHighDVDCompat;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private SVCD2DVD.BurnDVDVideo burnDVDVideo;
		private System.Windows.Forms.CheckBox cbEject;
	
		/// <summary>
		/// Set by Main before the form exists; only the first entry is used, as the folder to burn.
		/// </summary>
		private static string[] m_Args;
		private DevComponents.DotNetBar.BalloonTip balloonTipHover;
		private System.Windows.Forms.CheckBox cbShellIntegration;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmBurn()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmBurn));
			this.burnDVDVideo = new SVCD2DVD.BurnDVDVideo();
			this.btnBurn = new System.Windows.Forms.Button();
			this.txtDVDFolder = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.cmbDrives = new System.Windows.Forms.ComboBox();
			this.cbHighDVDCompat = new System.Windows.Forms.CheckBox();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.cbEject = new System.Windows.Forms.CheckBox();
			this.balloonTipHover = new DevComponents.DotNetBar.BalloonTip();
			this.cbShellIntegration = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// burnDVDVideo
			// 
			this.burnDVDVideo.BackColor = System.Drawing.SystemColors.Control;
			this.burnDVDVideo.Location = new System.Drawing.Point(0, 72);
			this.burnDVDVideo.Name = "burnDVDVideo";
			this.burnDVDVideo.Size = new System.Drawing.Size(464, 232);
			this.burnDVDVideo.TabIndex = 0;
			// 
			// btnBurn
			// 
			this.btnBurn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBurn.Location = new System.Drawing.Point(208, 8);
			this.btnBurn.Name = "btnBurn";
			this.btnBurn.TabIndex = 1;
			this.btnBurn.Text = "Burn";
			this.btnBurn.Click += new System.EventHandler(this.btnBurn_Click);
			// 
			// txtDVDFolder
			// 
			this.txtDVDFolder.BackColor = System.Drawing.Color.White;
			this.txtDVDFolder.Location = new System.Drawing.Point(8, 34);
			this.txtDVDFolder.Name = "txtDVDFolder";
			this.txtDVDFolder.ReadOnly = true;
			this.txtDVDFolder.Size = new System.Drawing.Size(408, 20);
			this.txtDVDFolder.TabIndex = 2;
			this.txtDVDFolder.Text = "";
			// 
			// btnBrowse
			// 
			this.btnBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowse.Image")));
			this.btnBrowse.Location = new System.Drawing.Point(416, 32);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 24);
			this.btnBrowse.TabIndex = 10;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// cmbDrives
			// 
			this.cmbDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDrives.Location = new System.Drawing.Point(8, 8);
			this.cmbDrives.Name = "cmbDrives";
			this.cmbDrives.Size = new System.Drawing.Size(192, 21);
			this.cmbDrives.TabIndex = 11;
			// 
			// cbHighDVDCompat
			// 
			this.balloonTipHover.SetBalloonCaption(this.cbHighDVDCompat, "High DVD Compatability");
			this.balloonTipHover.SetBalloonText(this.cbHighDVDCompat, "DVD+R/RW high compability mode (at least 1GB will be written)");
			this.cbHighDVDCompat.Checked = true;
			this.cbHighDVDCompat.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbHighDVDCompat.Location = new System.Drawing.Point(8, 56);
			this.cbHighDVDCompat.Name = "cbHighDVDCompat";
			this.cbHighDVDCompat.Size = new System.Drawing.Size(152, 24);
			this.cbHighDVDCompat.TabIndex = 12;
			this.cbHighDVDCompat.Text = "High DVD compatability";
			this.cbHighDVDCompat.CheckedChanged += new System.EventHandler(this.cbHighDVDCompat_CheckedChanged);
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.SelectedPath = "C:\\temp\\VIDEO_TS";
			this.folderBrowserDialog.ShowNewFolderButton = false;
			// 
			// cbEject
			// 
			this.cbEject.Location = new System.Drawing.Point(288, 8);
			this.cbEject.Name = "cbEject";
			this.cbEject.Size = new System.Drawing.Size(152, 24);
			this.cbEject.TabIndex = 12;
			this.cbEject.Text = "Eject when done?";
			this.cbEject.CheckedChanged += new System.EventHandler(this.cbEject_CheckedChanged);
			// 
			// balloonTipHover
			// 
			this.balloonTipHover.CaptionImage = ((System.Drawing.Image)(resources.GetObject("balloonTipHover.CaptionImage")));
			// 
			// cbShellIntegration
			// 
			this.balloonTipHover.SetBalloonCaption(this.cbShellIntegration, "Enable Right Click");
			this.balloonTipHover.SetBalloonText(this.cbShellIntegration, "Integrate with Windows Shell.\r\nThis will add NeroBurner to the context menu when" +
				" a VIDEO_TS folders is \'right clicked\'");
			this.cbShellIntegration.Location = new System.Drawing.Point(336, 56);
			this.cbShellIntegration.Name = "cbShellIntegration";
			this.cbShellIntegration.Size = new System.Drawing.Size(128, 24);
			this.cbShellIntegration.TabIndex = 12;
			this.cbShellIntegration.Text = "Enable Right Click";
			this.cbShellIntegration.CheckedChanged += new System.EventHandler(this.cbShellIntegration_CheckedChanged);
			// 
			// frmBurn
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 301);
			this.Controls.Add(this.cbShellIntegration);
			this.Controls.Add(this.cbHighDVDCompat);
			this.Controls.Add(this.cmbDrives);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtDVDFolder);
			this.Controls.Add(this.btnBurn);
			this.Controls.Add(this.burnDVDVideo);
			this.Controls.Add(this.cbEject);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmBurn";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "NeroBurner 1.00 (DVD-Video) - © GalveTec 2004 ";
			this.Load += new System.EventHandler(this.frmBurn_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// Must be assigned before Application.Run, because frmBurn_Load reads it; when no
			// arguments are given, Length is 0 and no folder is preset.
			m_Args = args;
			Application.Run(new frmBurn());
		}

		private void frmBurn_Load(object sender, System.EventArgs e)
		{
			if (m_Args.Length > 0) 
			{
				txtDVDFolder.Text = m_Args[0];
				// The burn checks read burnDVDVideo.DVDFolder, not the text box, so both are
				// updated together.
				burnDVDVideo.DVDFolder = txtDVDFolder.Text;
			}

			// Each read of GetNeroDrives queries the drives afresh; these names are what SetDrive
			// later matches.
			foreach (string dvddrive in burnDVDVideo.GetNeroDrives)
				cmbDrives.Items.Add(dvddrive);

			if (cmbDrives.Items.Count > 0) cmbDrives.SelectedIndex = 0;
			cbEject.Checked = burnDVDVideo.EjectAfterBurn;

		

			// test shell integration status
			{
				RegistryKey localMachine = Registry.LocalMachine;
				RegistryKey ApprovedExtensions = localMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved",false);
				RegistryKey BurnCommand = localMachine.OpenSubKey(@"Software\TalneNex\NeroBurner\Burn with NeroBurner",false);
			
				// The box starts checked only when the approved-extension value and the command
				// key's default value both exist; setting Checked raises
				// cbShellIntegration_CheckedChanged, which calls ShellIntegration(true).
				if (ApprovedExtensions.GetValue("{82C62DC5-1A4B-43ec-92C8-571410996B45}") != null &&
						BurnCommand != null && BurnCommand.GetValue("") != null) 
				{
					cbShellIntegration.Checked = true;
				}

				ApprovedExtensions.Close();
			}



		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if (txtDVDFolder.Text.Length>0) 
				folderBrowserDialog.SelectedPath = txtDVDFolder.Text;

			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK) 
			{
				txtDVDFolder.Text = folderBrowserDialog.SelectedPath;
				burnDVDVideo.DVDFolder = folderBrowserDialog.SelectedPath;
				
			}
		}

		private void btnBurn_Click(object sender, System.EventArgs e)
		{
			// test if the user has selected a folder that is named VIDEO_TS
			if (!Directory.Exists(burnDVDVideo.DVDFolder)) 
			{
				MessageBox.Show("No VIDEO_TS folder selected","Nero Burner Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			// The upper-case comparison also accepts a lower-case folder, e.g. D:\Movie\video_ts.
			if (!burnDVDVideo.DVDFolder.ToUpper().EndsWith("VIDEO_TS")) 
			{
				MessageBox.Show("No VIDEO_TS folder selected","Nero Burner Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			if (cmbDrives.SelectedItem == null) 
			{
				MessageBox.Show("No DVD drive selected","Nero Burner Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			// disable the burn button
			btnBurn.Enabled = false;

			// focus on the dvdvideo window
			burnDVDVideo.Focus();

			// SetDrive must come before StartBurn, because it picks the drive that the burn and
			// its events use.
			burnDVDVideo.SetDrive(cmbDrives.SelectedItem.ToString());

			burnDVDVideo.StartBurn();
		}

		private void cbEject_CheckedChanged(object sender, System.EventArgs e)
		{
			burnDVDVideo.EjectAfterBurn = cbEject.Checked;
		}

		private void cbHighDVDCompat_CheckedChanged(object sender, System.EventArgs e)
		{
			burnDVDVideo.HighDVDCompatability = cbHighDVDCompat.Checked;
		}

		private void cbShellIntegration_CheckedChanged(object sender, System.EventArgs e)
		{
			ShellExtension.Implementation.ShellIntegration(cbShellIntegration.Checked);
		}

	}

}
