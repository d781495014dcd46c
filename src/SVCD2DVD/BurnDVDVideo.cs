/*
 * Burns a folder of DVD-Video files to disc through NEROLib and shows the progress, phase and a
 * timed log. The host sets DVDFolder and the option fields, then calls SetDrive, which picks the
 * drive by name and hooks its events, and then StartBurn, which builds the disc file system and
 * starts the write. A non-empty rewritable disc is declined at first and flagged in NEEDTOERASE.
 * When that burn reports done, the disc is erased, and OnDoneErase burns it again. While the
 * library waits for media, Alert builds an alert on a background thread and shows it on the
 * control's thread, and OnWaitCDDone closes it when the wait ends.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using NEROLib;

namespace SVCD2DVD
{
	public class BurnDVDVideo : System.Windows.Forms.UserControl
	{
		private System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BurnDVDVideo));
		/// <summary>
		/// Only the files directly in this folder are burned, placed in a VIDEO_TS folder on the
		/// disc.
		/// </summary>
		public string DVDFolder;
		private System.Windows.Forms.Label lblPhaseInfo;
		private System.Windows.Forms.Button btnAbort;
		private System.Windows.Forms.Label lblPercent;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ImageList imageList;

		private DevComponents.DotNetBar.Bar barProgressBar;
		private DevComponents.DotNetBar.ProgressBarItem progressBarItem;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Hands the message from OnWaitCD to Alert, because the alert thread takes no argument.
		/// </summary>
		private string ALERTMSG;
		/// <summary>
		/// The alert now or last shown; created by Alert and closed by OnWaitCDDone.
		/// </summary>
		private System.Windows.Forms.Form frmAlert;

		/// <summary>
		/// Supplies the drive lists, raises the media-wait events hooked in the constructor, and is
		/// what btnAbort_Click stops.
		/// </summary>
		NeroClass neroclass = new NeroClass();
		private NEROLib.NeroDrivesClass ndrives;
		private NEROLib.NeroDrive ndrive;
		private NEROLib.NeroFileSystemDescContainer dvdFS;

		/// <summary>
		/// Passed as is as the speed argument of BurnFileSystemContent.
		/// </summary>
		public int BurnSpeed = 0;
		public bool EjectAfterBurn = false;
		public bool HighDVDCompatability = true;
		/// <summary>
		/// Set by OnNonEmptyCDRW and read by OnDoneBurn to decide whether to erase and retry;
		/// btnAbort_Click clears it.
		/// </summary>
		private bool NEEDTOERASE = false;
		private string LASTDETECTEDMEDIANAME;
		/// <summary>
		/// Both media names are filled by OnWaitCDMediaInfo and stay null until it runs, so the
		/// messages then show an empty name.
		/// </summary>
		private string REQUESTEDMEDIANAME;
		/// <summary>
		/// The thread running Alert; OnWaitCDDone checks it to see whether an alert may still be
		/// open.
		/// </summary>
		private System.Threading.Thread TExecProcess;


		public BurnDVDVideo()
		{
			// This call is necessary for the Windows Forms designer
			InitializeComponent();

			//Seems if you dont set the form properties in code you dont seem to get them to work in release builds
			progressBarItem.Value=0;
			this.progressBarItem.ChunkColor=Color.Blue;
			this.progressBarItem.ChunkColor2=Color.DodgerBlue;

			// Only the library-wide media-wait events are hooked here; the drive events need a
			// chosen drive and are hooked in SetDrive.
			this.neroclass.OnWaitCD += new NEROLib._INeroEvents_OnWaitCDEventHandler(this.OnWaitCD);
			this.neroclass.OnWaitCDDone += new NEROLib._INeroEvents_OnWaitCDDoneEventHandler(this.OnWaitCDDone);
			this.neroclass.OnWaitCDMediaInfo += new NEROLib._INeroEvents_OnWaitCDMediaInfoEventHandler(this.OnWaitCDMediaInfo);
			this.neroclass.OnWaitCDReminder += new NEROLib._INeroEvents_OnWaitCDReminderEventHandler(this.OnWaitCDReminder);
			this.neroclass.OnNonEmptyCDRW += new NEROLib._INeroEvents_OnNonEmptyCDRWEventHandler(this.OnNonEmptyCDRW);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BurnDVDVideo));
			this.barProgressBar = new DevComponents.DotNetBar.Bar();
			this.progressBarItem = new DevComponents.DotNetBar.ProgressBarItem();
			this.lblPhaseInfo = new System.Windows.Forms.Label();
			this.btnAbort = new System.Windows.Forms.Button();
			this.lblPercent = new System.Windows.Forms.Label();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// barProgressBar
			// 
			this.barProgressBar.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.barProgressBar.BackgroundImageAlpha = ((System.Byte)(255));
			this.barProgressBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
																						  this.progressBarItem});
			this.barProgressBar.Location = new System.Drawing.Point(16, 160);
			this.barProgressBar.Name = "barProgressBar";
			this.barProgressBar.Size = new System.Drawing.Size(400, 14);
			this.barProgressBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.barProgressBar.TabIndex = 1;
			this.barProgressBar.TabStop = false;
			this.barProgressBar.Text = "barProgressBar";
			this.barProgressBar.RecalcSize();
			// 
			// progressBarItem
			// 
			this.progressBarItem.BackgroundStyle.Alignment = System.Drawing.StringAlignment.Center;
			this.progressBarItem.BackgroundStyle.BackColor1.Color = System.Drawing.Color.FromArgb(((System.Byte)(246)), ((System.Byte)(245)), ((System.Byte)(244)));
			this.progressBarItem.BackgroundStyle.BackColor2.Color = System.Drawing.SystemColors.Control;
			this.progressBarItem.BackgroundStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.progressBarItem.BackgroundStyle.ForeColor.Color = System.Drawing.SystemColors.ControlDarkDark;
			this.progressBarItem.BackgroundStyle.GradientAngle = 90;
			this.progressBarItem.ChunkColor = System.Drawing.Color.FromArgb(((System.Byte)(144)), ((System.Byte)(156)), ((System.Byte)(187)));
			this.progressBarItem.ChunkColor2 = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(233)), ((System.Byte)(240)));
			this.progressBarItem.ChunkGradientAngle = 90;
			this.progressBarItem.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
			this.progressBarItem.Name = "progressBarItem";
			this.progressBarItem.RecentlyUsed = false;
			this.progressBarItem.Stretch = true;
			this.progressBarItem.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.progressBarItem.Text = "Progress Bar";
			this.progressBarItem.Width = 400;
			// 
			// lblPhaseInfo
			// 
			this.lblPhaseInfo.AutoSize = true;
			this.lblPhaseInfo.Location = new System.Drawing.Point(16, 144);
			this.lblPhaseInfo.Name = "lblPhaseInfo";
			this.lblPhaseInfo.Size = new System.Drawing.Size(39, 16);
			this.lblPhaseInfo.TabIndex = 2;
			this.lblPhaseInfo.Text = "Phase:";
			// 
			// btnAbort
			// 
			this.btnAbort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAbort.Location = new System.Drawing.Point(184, 176);
			this.btnAbort.Name = "btnAbort";
			this.btnAbort.TabIndex = 3;
			this.btnAbort.Text = "Abort";
			this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
			// 
			// lblPercent
			// 
			this.lblPercent.Location = new System.Drawing.Point(416, 160);
			this.lblPercent.Name = "lblPercent";
			this.lblPercent.Size = new System.Drawing.Size(40, 16);
			this.lblPercent.TabIndex = 4;
			this.lblPercent.Text = "0%";
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// listView1
			// 
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.columnHeader2});
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView1.Location = new System.Drawing.Point(16, 16);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(416, 120);
			this.listView1.SmallImageList = this.imageList;
			this.listView1.TabIndex = 5;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Width = 18;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Width = 340;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.barProgressBar,
																				  this.lblPhaseInfo,
																				  this.btnAbort,
																				  this.lblPercent,
																				  this.listView1,
																				  this.pictureBox1});
			this.panel1.Location = new System.Drawing.Point(8, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(456, 216);
			this.panel1.TabIndex = 6;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(392, 96);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Visible = false;
			// 
			// BurnDVDVideo
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1});
			this.Name = "BurnDVDVideo";
			this.Size = new System.Drawing.Size(472, 232);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void GetRecorderList()
		{
			// Lists only drives for the DVD media type and keeps the result in ndrives.
			ndrives = (NEROLib.NeroDrivesClass)neroclass.GetDrives(NEROLib.NERO_MEDIA_TYPE.NERO_MEDIA_DVD_ROM);
		}
		public string[] GetNeroDrives
		{
			get
			{
				GetRecorderList();
				ArrayList arrDrives = new ArrayList();
				foreach (NEROLib.NeroDrive drv in ndrives)
					arrDrives.Add(drv.DeviceName);
				return (string[])arrDrives.ToArray(typeof(string));
			}
		}
		public void SetDrive(string DeviceName)
		{
			// Matches DeviceName exactly against the same names that GetNeroDrives returned.
			ndrives = (NEROLib.NeroDrivesClass)neroclass.GetDrives(NEROLib.NERO_MEDIA_TYPE.NERO_MEDIA_DVD_ROM);
			foreach (NEROLib.NeroDrive drv in ndrives)
			{
				if (drv.DeviceName == DeviceName) 
					ndrive = drv;
			}
			// Progress, log, phase and the burn and erase results reach this control only through
			// these handlers.
			this.ndrive.OnProgress += new NEROLib._INeroDriveEvents_OnProgressEventHandler(this.OnProgress);
			this.ndrive.OnAddLogLine += new NEROLib._INeroDriveEvents_OnAddLogLineEventHandler(this.OnAddLogLine);
			this.ndrive.OnSetPhase += new NEROLib._INeroDriveEvents_OnSetPhaseEventHandler(this.OnSetPhase);
			this.ndrive.OnDoneBurn += new NEROLib._INeroDriveEvents_OnDoneBurnEventHandler(this.OnDoneBurn);
			this.ndrive.OnDoneErase += new NEROLib._INeroDriveEvents_OnDoneEraseEventHandler(this.OnDoneErase);
		}
		public void StartBurn()
		{
			// the disc holds a VIDEO_TS folder with the chosen folder's files
			this.dvdFS = new NEROLib.NeroFileSystemDescContainer();
			// Subfolders are skipped; e.g. C:\x\VIDEO_TS\VTS_01_1.VOB is added as
			// VIDEO_TS\VTS_01_1.VOB.
			foreach (string file in System.IO.Directory.GetFiles(this.DVDFolder))
				this.dvdFS.AddFile(System.IO.Path.Combine("VIDEO_TS", System.IO.Path.GetFileName(file)), file);
			BurnDVD();
		}
		/// <summary>
		/// Shared by StartBurn and the retry after an erase, so the retry reuses the same dvdFS and
		/// the option fields as they are at that moment.
		/// </summary>
		private void BurnDVD()
		{
			// DETECT_NON_EMPTY_CDRW is what makes the library raise OnNonEmptyCDRW for a used
			// rewritable disc.
			NEROLib.NERO_BURN_FLAGS flags = 	NEROLib.NERO_BURN_FLAGS.NERO_BURN_FLAG_WRITE	|
												NEROLib.NERO_BURN_FLAGS.NERO_BURN_FLAG_DETECT_NON_EMPTY_CDRW|
												NEROLib.NERO_BURN_FLAGS.NERO_BURN_FLAG_CD_TEXT_IS_JAPANESE|
                                                NEROLib.NERO_BURN_FLAGS.NERO_BURN_FLAG_SPEED_IN_KBS
                                                ;
			
            
			
			if (HighDVDCompatability) 
			{
                // DVD+-Rx Compatibility Mode
				flags |=  NEROLib.NERO_BURN_FLAGS.NERO_BURN_FLAG_DVDP_BURN_30MM_AT_LEAST;
			}
			// The outcome is reported through OnDoneBurn.
			ndrive.BurnFileSystemContent(dvdFS,flags,BurnSpeed,NEROLib.NERO_MEDIA_TYPE.NERO_MEDIA_DVD_ANY);
		}
		private void OnProgress(ref int percent,ref bool abort)
		{
			// abort is left unchanged; stopping goes through btnAbort_Click instead. A value of 42
			// shows as a 42% label.
			this.progressBarItem.Value=percent;
			this.lblPercent.Text = percent.ToString() + "%";
		}
		private void WriteLogLine(string text)
		{
			// Image 0 of imageList fills the narrow first column; the text goes in the second,
			// e.g. "14:05:09  Writing".
			ListViewItem item = new ListViewItem("",0);
			item.SubItems.Add(System.DateTime.Now.ToString("HH:mm:ss") + "  " + text);
			this.listView1.Items.Add(item);
			listView1.EnsureVisible(listView1.Items.Count-1);
		}
		private void OnAddLogLine(ref NERO_TEXT_TYPE TEXT_TYPE,ref string text)
		{
			WriteLogLine(text);
		}
		private void OnNonEmptyCDRW(ref NEROLib.NERO_RESPONSE Response)
		{
			this.NEEDTOERASE = true;
			// Declining makes this burn fail; the flag then lets OnDoneBurn erase the disc and
			// start the burn again.
			Response = NEROLib.NERO_RESPONSE.NERO_RESPONSE_NO;
		}
		private void OnDoneBurn(ref NERO_BURN_ERROR StatusCode)
		{
			// Three outcomes: success (with an optional eject), a failure from a declined
			// rewritable disc (erase, then retry), or any other failure (log only).
			if (StatusCode == NERO_BURN_ERROR.NERO_BURN_OK) 
			{
				WriteLogLine("DVD burned sucessfully");
				if (EjectAfterBurn) ndrive.EjectCD();
			}
			else if (NEEDTOERASE)
			{
				// Cleared before erasing, so a second failure is only logged unless the library
				// flags the disc again.
				NEEDTOERASE = false;
				// The time is treated as seconds and divided as an integer, e.g. 150 logs 2
				// minutes.
				WriteLogLine(string.Format("Erasing RW disc. This will take approximately {0} minutes",(ndrive.get_CDRWErasingTime(true)/60)));
				ndrive.EraseDisc(true,NEROLib.NERO_ERASE_MODE.NERO_ERASE_FULL);
			}
			else
				WriteLogLine("DVD NOT burned sucessfully");
		}
		private void OnDoneErase(ref bool Ok)
		{
			if (Ok)
			{
				WriteLogLine("DVD(RW) erased sucessfully");
				// The retry's result comes back through OnDoneBurn.
				BurnDVD();
			}
			else
				WriteLogLine("DVD(RW) NOT erased sucessfully");
		}
		private void OnSetPhase(ref string Text)
		{
			lblPhaseInfo.Text = "Phase: " + Text;
		}

		private void OnWaitCD(ref NERO_WAITCD_TYPE WaitCD,ref string WaitCDLocalizedText)
		{
			WriteLogLine("Requested Media: " + REQUESTEDMEDIANAME);
			WriteLogLine("Detected Media: " + LASTDETECTEDMEDIANAME); 
			// Insert and unsupported-medium waits open an alert on a new thread; the other waits
			// only log the two names.
			switch (WaitCD)
			{
				case NEROLib.NERO_WAITCD_TYPE.NERO_WAITCD_INSERT_DVD:
					ALERTMSG = string.Format("Please insert a DVD of type: {0}",REQUESTEDMEDIANAME);
					// ALERTMSG has to be set before the thread starts, because Alert reads it.
					StartThread(new System.Threading.ThreadStart(Alert));
					break;
				case NEROLib.NERO_WAITCD_TYPE.NERO_WAITCD_UNSUPPORTED_MEDIUM:
					ALERTMSG = string.Format("Media not supported.\r\n Please insert a DVD of type: {0}",REQUESTEDMEDIANAME);
					StartThread(new System.Threading.ThreadStart(Alert));
					break;
				case NEROLib.NERO_WAITCD_TYPE.NERO_WAITCD_PHYSICAL_MEDIUM:
					ALERTMSG = string.Format("Media not supported.\r\n Please insert a DVD of type: {0}",REQUESTEDMEDIANAME);
					StartThread(new System.Threading.ThreadStart(Alert));
					break;
				case NEROLib.NERO_WAITCD_TYPE.NERO_WAITCD_LOGICAL_MEDIUM:
				case NEROLib.NERO_WAITCD_TYPE.NERO_WAITCD_MOUNTED_LOGICAL_MEDIUM:
					break;
				default:
					break;
			}
		}
		private void OnWaitCDDone()
		{
			// Alert's Invoke blocks until the dialog closes, so the thread stays alive while the
			// alert is shown; with no alert raised, TExecProcess is null and nothing happens.
			if(TExecProcess != null && TExecProcess.IsAlive)
			{
				frmAlert.Close();
				TExecProcess.Abort();
			}
		}

		private void OnWaitCDMediaInfo(ref NERO_MEDIA_TYPE LastDetectedMedia,ref string LastDetectedMediaName, ref NERO_MEDIA_TYPE RequestedMedia,ref string RequestedMediaName)
		{
			// Only the names are kept; the media type values are not stored.
			LASTDETECTEDMEDIANAME = LastDetectedMediaName;
			REQUESTEDMEDIANAME =  RequestedMediaName;
		}

		private void OnWaitCDReminder()
		{

		}
		private void btnAbort_Click(object sender, System.EventArgs e)
		{
			// Cleared first, so the failed burn that the abort causes is not taken for a declined
			// rewritable disc and erased.
			NEEDTOERASE = false;
			neroclass.Abort();
		}
		/// <summary>
		/// Runs on the thread from StartThread: it builds the controls, then hands the modal
		/// display to the control's thread with Invoke, which blocks this thread until the dialog
		/// closes.
		/// </summary>
		private void Alert()
		{
			frmAlert = new Form();
			Label Message = new Label();
			PictureBox img = new PictureBox();
			System.Windows.Forms.Label lblMediaReq = new Label();
			System.Windows.Forms.Label lblMediaDet = new Label();
			this.SuspendLayout();

			// Message 
			// 
			Message.Location = new System.Drawing.Point(80,24);
			Message.Name = "lblMessage";
			Message.Text = ALERTMSG;
			Message.Size = new System.Drawing.Size(344, 23);
			Message.TabIndex = 0;
			// 
			// img
			// 
			img.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			img.Location = new System.Drawing.Point(16,24);
			img.Name = "pictureBox1";
			img.Size = new System.Drawing.Size(32, 32);
			img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			img.TabIndex = 1;
			img.TabStop = false;
			// 
			// lblMediaReq
			// 
			lblMediaReq.Location = new System.Drawing.Point(80,64);
			lblMediaReq.Name = "lblMediaRequired";
			lblMediaReq.Text = string.Format("Media requested: {0}",REQUESTEDMEDIANAME);
			lblMediaReq.Size = new System.Drawing.Size(344, 23);
			lblMediaReq.TabIndex = 0;
			// 
			// lblMediaDet
			// 
			lblMediaDet.Location = new System.Drawing.Point(80,104);
			lblMediaDet.Name = "lblMediaDetected";
			lblMediaDet.Text = string.Format("Media found in drive: {0}",LASTDETECTEDMEDIANAME);
			lblMediaDet.Size = new System.Drawing.Size(344, 23);
			lblMediaDet.TabIndex = 0;
			// 
			// frmAlert
			// 
			this.frmAlert.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.frmAlert.ClientSize = new System.Drawing.Size(458, 151);
			this.frmAlert.Controls.Add(img);
			this.frmAlert.Controls.Add(Message);
			this.frmAlert.Controls.Add(lblMediaReq);
			this.frmAlert.Controls.Add(lblMediaDet);
			this.frmAlert.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			// The icon and caption come from the form hosting this control, so the control must
			// sit on a form when an alert is raised.
			this.frmAlert.Icon = base.ParentForm.Icon;
			this.frmAlert.MaximizeBox = false;
			this.frmAlert.MinimizeBox = false;
			this.frmAlert.Name = "frmAlert";
			this.frmAlert.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.frmAlert.Text = base.ParentForm.Text;
			this.frmAlert.ResumeLayout(false);
			// shown by the window's thread, as Mono draws text safely on one thread only
			this.Invoke(new MethodInvoker(this.ShowAlert));
		}

		private void ShowAlert()
		{
			// Modal, with this control as owner; it returns when the user or OnWaitCDDone closes
			// it.
			this.frmAlert.ShowDialog(this);
		}

		private void StartThread(ThreadStart threadStart)
		{
			// Replaces any earlier reference, so OnWaitCDDone only sees the newest alert thread.
			TExecProcess = new System.Threading.Thread(threadStart);
			TExecProcess.Name="Burn Process execution thread";
			// A background thread does not keep the process running after the main window exits.
			TExecProcess.IsBackground = true;
			TExecProcess.Start();
		}

	}
}
