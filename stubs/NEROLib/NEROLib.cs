// Stand-in for Nero's burning engine (the COM library NEROLib) and the burner drives, which can't be had here.
// It is not Nero: each drive stands for a folder on this machine, which is its disc, and a burn writes the
// described files into that folder at a DVD drive's pace. NEROLIB_DRIVES names the drives' folders (separated
// by the path separator; a lone separator names none); with no setting there is one drive on NeroBurnerDrive
// under the temp folder.
// A missing folder is an empty drive. Events arrive on the thread that started the work, as COM's would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace NEROLib
{
	[Flags]
	public enum NERO_BURN_FLAGS
	{
		NERO_BURN_FLAG_WRITE = 1,
		NERO_BURN_FLAG_DETECT_NON_EMPTY_CDRW = 2,
		NERO_BURN_FLAG_CD_TEXT_IS_JAPANESE = 4,
		NERO_BURN_FLAG_SPEED_IN_KBS = 8,
		NERO_BURN_FLAG_DVDP_BURN_30MM_AT_LEAST = 16
	}
	public enum NERO_MEDIA_TYPE { NERO_MEDIA_NONE, NERO_MEDIA_DVD_ROM, NERO_MEDIA_DVD_ANY }
	public enum NERO_BURN_ERROR { NERO_BURN_OK, NERO_BURN_FAILED, NERO_BURN_USER_ABORT }
	public enum NERO_TEXT_TYPE { NERO_TEXT_INFO }
	public enum NERO_RESPONSE { NERO_RESPONSE_YES, NERO_RESPONSE_NO }
	public enum NERO_ERASE_MODE { NERO_ERASE_FULL }
	public enum NERO_WAITCD_TYPE
	{
		NERO_WAITCD_INSERT_DVD,
		NERO_WAITCD_UNSUPPORTED_MEDIUM,
		NERO_WAITCD_PHYSICAL_MEDIUM,
		NERO_WAITCD_LOGICAL_MEDIUM,
		NERO_WAITCD_MOUNTED_LOGICAL_MEDIUM
	}

	public delegate void _INeroEvents_OnWaitCDEventHandler(ref NERO_WAITCD_TYPE WaitCD, ref string WaitCDLocalizedText);
	public delegate void _INeroEvents_OnWaitCDDoneEventHandler();
	public delegate void _INeroEvents_OnWaitCDMediaInfoEventHandler(ref NERO_MEDIA_TYPE LastDetectedMedia, ref string LastDetectedMediaName, ref NERO_MEDIA_TYPE RequestedMedia, ref string RequestedMediaName);
	public delegate void _INeroEvents_OnWaitCDReminderEventHandler();
	public delegate void _INeroEvents_OnNonEmptyCDRWEventHandler(ref NERO_RESPONSE Response);
	public delegate void _INeroDriveEvents_OnProgressEventHandler(ref int ProgressInPercent, ref bool Abort);
	public delegate void _INeroDriveEvents_OnAddLogLineEventHandler(ref NERO_TEXT_TYPE TextType, ref string Text);
	public delegate void _INeroDriveEvents_OnSetPhaseEventHandler(ref string Text);
	public delegate void _INeroDriveEvents_OnDoneBurnEventHandler(ref NERO_BURN_ERROR StatusCode);
	public delegate void _INeroDriveEvents_OnDoneEraseEventHandler(ref bool Ok);

	public class NeroClass
	{
		public event _INeroEvents_OnWaitCDEventHandler OnWaitCD;
		public event _INeroEvents_OnWaitCDDoneEventHandler OnWaitCDDone;
		public event _INeroEvents_OnWaitCDMediaInfoEventHandler OnWaitCDMediaInfo;
		public event _INeroEvents_OnWaitCDReminderEventHandler OnWaitCDReminder;
		public event _INeroEvents_OnNonEmptyCDRWEventHandler OnNonEmptyCDRW;

		internal volatile bool Aborted;

		public NeroDrivesClass GetDrives(NERO_MEDIA_TYPE Type)
		{
			string setting = Environment.GetEnvironmentVariable("NEROLIB_DRIVES");
			if (string.IsNullOrEmpty(setting))
				setting = Path.Combine(Path.GetTempPath(), "NeroBurnerDrive");
			NeroDrivesClass drives = new NeroDrivesClass();
			foreach (string folder in setting.Split(new char[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
				drives.Add(new NeroDrive(this, folder));
			return drives;
		}

		public void Abort()
		{
			this.Aborted = true;
		}

		// Calls the handlers on the starting thread and hands back the arguments as they left them.
		internal static object[] Raise(SynchronizationContext context, Delegate handler, params object[] args)
		{
			if (handler != null)
				context.Send(delegate { handler.DynamicInvoke(args); }, null);
			return args;
		}

		internal void WaitForDisc(SynchronizationContext context, NeroDrive drive)
		{
			Raise(context, this.OnWaitCDMediaInfo, NERO_MEDIA_TYPE.NERO_MEDIA_NONE, "No disc", NERO_MEDIA_TYPE.NERO_MEDIA_DVD_ANY, "DVD-R/RW, DVD+R/RW");
			Raise(context, this.OnWaitCD, NERO_WAITCD_TYPE.NERO_WAITCD_INSERT_DVD, "Please insert a DVD");
			while (!drive.DeviceReady && !this.Aborted)
			{
				Thread.Sleep(1000);
				Raise(context, this.OnWaitCDReminder);
			}
			Raise(context, this.OnWaitCDDone);
		}

		internal bool AnswersNoToNonEmptyDisc(SynchronizationContext context)
		{
			return (NERO_RESPONSE)Raise(context, this.OnNonEmptyCDRW, NERO_RESPONSE.NERO_RESPONSE_YES)[0] == NERO_RESPONSE.NERO_RESPONSE_NO;
		}
	}

	public class NeroDrivesClass : List<NeroDrive>
	{
	}

	public class NeroFileSystemDescContainer
	{
		// path on the disc -> file on this machine
		internal readonly Dictionary<string, string> Files = new Dictionary<string, string>();

		public void AddFile(string PathOnDisc, string SourceFile)
		{
			this.Files[PathOnDisc] = SourceFile;
		}
	}

	public class NeroDrive
	{
		// a 16x DVD writer, in KB/s
		private const int MaximumSpeed = 16 * 1385;
		// a single-layer DVD, in bytes
		private const long Capacity = 4700000000L;

		public event _INeroDriveEvents_OnProgressEventHandler OnProgress;
		public event _INeroDriveEvents_OnAddLogLineEventHandler OnAddLogLine;
		public event _INeroDriveEvents_OnSetPhaseEventHandler OnSetPhase;
		public event _INeroDriveEvents_OnDoneBurnEventHandler OnDoneBurn;
		public event _INeroDriveEvents_OnDoneEraseEventHandler OnDoneErase;

		private readonly NeroClass nero;
		private readonly string folder;
		private SynchronizationContext context;

		internal NeroDrive(NeroClass nero, string folder)
		{
			this.nero = nero;
			this.folder = folder;
		}

		public string DeviceName
		{
			get { return this.folder; }
		}

		public bool DeviceReady
		{
			get { return Directory.Exists(this.folder); }
		}

		// seconds to erase a whole 4.7 GB rewritable DVD at 1x
		public int get_CDRWErasingTime(bool Entire)
		{
			// Entire is ignored here, so a quick erase reports the same 3313 seconds (4700000000 /
			// 1418240, truncated) as a full one, whereas Nero's answer depends on the drive and
			// the kind of erase.
			return (int)(Capacity / (1385 * 1024));
		}

		/// <summary>
		/// Ejecting renames the drive's folder, so the drive reads as empty afterwards; Nero opens
		/// the drive's tray instead.
		/// </summary>
		public void EjectCD()
		{
			Directory.Move(this.folder, this.folder + ".ejected-" + DateTime.Now.Ticks);
		}

		/// <summary>
		/// Entire and Mode are ignored: the folder is always deleted and recreated whole.
		/// </summary>
		public void EraseDisc(bool Entire, NERO_ERASE_MODE Mode)
		{
			this.Start(delegate
			{
				this.Raise(this.OnSetPhase, "Erasing disc");
				this.Raise(this.OnDoneErase, this.Erase());
			});
		}

		/// <summary>
		/// MediaType is ignored, and the files are written even when Flags lacks
		/// NERO_BURN_FLAG_WRITE, whereas Nero only simulates a burn without that flag.
		/// </summary>
		public void BurnFileSystemContent(NeroFileSystemDescContainer FileSystem, NERO_BURN_FLAGS Flags, int Speed, NERO_MEDIA_TYPE MediaType)
		{
			this.nero.Aborted = false;
			this.Start(delegate
			{
				if (!this.DeviceReady)
					this.nero.WaitForDisc(this.context, this);
				this.Raise(this.OnDoneBurn, this.Burn(FileSystem, Flags, Speed));
			});
		}

		private void Start(ThreadStart work)
		{
			this.context = SynchronizationContext.Current ?? new SynchronizationContext();
			Thread thread = new Thread(work);
			thread.IsBackground = true;
			thread.Start();
		}

		private object[] Raise(Delegate handler, params object[] args)
		{
			return NeroClass.Raise(this.context, handler, args);
		}

		private void Log(string text)
		{
			this.Raise(this.OnAddLogLine, NERO_TEXT_TYPE.NERO_TEXT_INFO, text);
		}

		private bool Erase()
		{
			try
			{
				Directory.Delete(this.folder, true);
				Directory.CreateDirectory(this.folder);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		private NERO_BURN_ERROR Burn(NeroFileSystemDescContainer fileSystem, NERO_BURN_FLAGS flags, int speed)
		{
			if (this.nero.Aborted)
				return NERO_BURN_ERROR.NERO_BURN_USER_ABORT;
			if ((flags & NERO_BURN_FLAGS.NERO_BURN_FLAG_DETECT_NON_EMPTY_CDRW) != 0 && Directory.GetFileSystemEntries(this.folder).Length > 0)
			{
				if (this.nero.AnswersNoToNonEmptyDisc(this.context))
					return NERO_BURN_ERROR.NERO_BURN_FAILED;
				this.Erase();
			}
			this.Raise(this.OnSetPhase, "Writing files");
			this.Log("Drive: " + this.folder);
			this.Log(speed > 0 ? "Speed: " + speed + " KB/s" : "Speed: maximum");
			foreach (NERO_BURN_FLAGS flag in Enum.GetValues(typeof(NERO_BURN_FLAGS)))
				if ((flags & flag) != 0)
					this.Log("Mode: " + flag);

			long total = 0, written = 0;
			foreach (string source in fileSystem.Files.Values)
				total += new FileInfo(source).Length;
			if (total > Capacity)
			{
				this.Log("The files don't fit on the disc");
				return NERO_BURN_ERROR.NERO_BURN_FAILED;
			}
			int rate = speed > 0 ? speed : MaximumSpeed, percent = 0;
			byte[] buffer = new byte[65536];
			Stopwatch clock = Stopwatch.StartNew();
			foreach (KeyValuePair<string, string> file in fileSystem.Files)
			{
				this.Log("Writing " + file.Key);
				string target = Path.Combine(this.folder, file.Key);
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				using (FileStream input = File.OpenRead(file.Value), output = File.Create(target))
				{
					int read;
					while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						output.Write(buffer, 0, read);
						written += read;
						int ahead = (int)(written * 1000 / (rate * 1024L) - clock.ElapsedMilliseconds);
						if (ahead > 0)
							Thread.Sleep(ahead);
						if (written * 100 / total != percent)
						{
							percent = (int)(written * 100 / total);
							if ((bool)this.Raise(this.OnProgress, percent, false)[1])
								this.nero.Aborted = true;
						}
						if (this.nero.Aborted)
							return NERO_BURN_ERROR.NERO_BURN_USER_ABORT;
					}
				}
			}
			this.Raise(this.OnProgress, 100, false);
			return NERO_BURN_ERROR.NERO_BURN_OK;
		}
	}
}
