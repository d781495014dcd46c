using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NeroBurner.Tests
{
	public class frmBurnTests : IDisposable
	{
		/// <summary>
		/// The Guid gives every test instance its own tree, and xunit builds a new instance for
		/// each test, so no test sees another's files.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "NeroBurnerTests-" + Guid.NewGuid().ToString("N"));
		private readonly string otherDrive;
		private readonly string drive;
		private readonly string videoTS;

		public frmBurnTests()
		{
			this.otherDrive = Path.Combine(this.root, "other drive");
			this.drive = Path.Combine(this.root, "drive");
			this.videoTS = Path.Combine(this.root, "movie", "VIDEO_TS");
			Directory.CreateDirectory(this.videoTS);
			File.WriteAllText(Path.Combine(this.videoTS, "VIDEO_TS.IFO"), "menu");
			File.WriteAllBytes(Path.Combine(this.videoTS, "VTS_01_1.VOB"), new byte[300000]);
			// Neither drive folder is created here, so the drives start empty; a test that wants a
			// disc in "drive" creates that folder itself.
			Environment.SetEnvironmentVariable("NEROLIB_DRIVES", this.otherDrive + Path.PathSeparator + this.drive);
		}

		public void Dispose()
		{
			Directory.Delete(this.root, true);
		}

		// Starts the program as Main does and calls step with its window every 50 ms until step returns true.
		private static void Run(string[] args, Func<Form, bool> step)
		{
			Exception failure = null;
			DateTime deadline = DateTime.Now.AddSeconds(30);
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms["frmBurn"];
				try
				{
					// A false return before the deadline just waits for the next tick; past the
					// deadline the window closes without a failure, and the test's own asserts
					// then fail.
					if (!step(form) && DateTime.Now < deadline)
						return;
				}
				catch (Exception e)
				{
					failure = e;
				}
				timer.Stop();
				// Closing the window ends Main's message loop, which lets the Invoke below return.
				form.Close();
			};
			timer.Start();
			// Main blocks until its window closes, so every check on the form happens inside the
			// timer's ticks on this thread.
			typeof(frmBurn).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
			timer.Dispose();
			if (failure != null)
				throw new Exception("Step failed", failure);
		}

		private static T Find<T>(Form form, string name) where T : Control
		{
			// Indexing [0] throws when no control has that name, and Run reports that as the
			// step's failure.
			return (T)form.Controls.Find(name, true)[0];
		}

		private static string Log(Form form)
		{
			string log = "";
			foreach (ListViewItem item in Find<ListView>(form, "listView1").Items)
				log += item.SubItems[1].Text + "\n";
			return log;
		}

		// Burns the VIDEO_TS folder onto the second drive; prepare runs first, then every step until the result shows.
		private string Burn(Action<Form> prepare, Action<Form> step)
		{
			string log = null;
			Run(new string[] { this.videoTS }, delegate(Form form)
			{
				// A null log marks the first tick. Index 1 is this.drive, because the combo lists
				// the drives in NEROLIB_DRIVES order.
				if (log == null)
				{
					Find<ComboBox>(form, "cmbDrives").SelectedIndex = 1;
					prepare(form);
					Find<Button>(form, "btnBurn").PerformClick();
				}
				else
					step(form);
				log = Log(form);
				// "burned sucessfully" matches both the success line and "DVD NOT burned
				// sucessfully"; "NOT erased" catches an erase that fails.
				return log.Contains("burned sucessfully") || log.Contains("NOT erased");
			});
			return log;
		}

		private void AssertOnDisc(string disc)
		{
			foreach (string file in Directory.GetFiles(this.videoTS))
				Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(disc, "VIDEO_TS", Path.GetFileName(file))));
		}

		[Fact]
		public void StartShowsTheFolderAndTheDrives()
		{
			Run(new string[] { this.videoTS }, delegate(Form form)
			{
				Assert.Equal(this.videoTS, Find<TextBox>(form, "txtDVDFolder").Text);
				ComboBox drives = Find<ComboBox>(form, "cmbDrives");
				Assert.Equal(new object[] { this.otherDrive, this.drive }, drives.Items.Cast<object>());
				Assert.Equal(0, drives.SelectedIndex);
				return true;
			});
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void BurnRefusesAFolderNotNamedVIDEO_TSOrAMachineWithNoDrive(bool noDrive)
		{
			Directory.CreateDirectory(this.drive);
			if (noDrive)
				Environment.SetEnvironmentVariable("NEROLIB_DRIVES", Path.PathSeparator.ToString());
			string shown = null;
			// With noDrive false, the parent "movie" folder is passed, and its name is not
			// VIDEO_TS.
			Run(new string[] { noDrive ? this.videoTS : Path.GetDirectoryName(this.videoTS) }, delegate(Form form)
			{
				// The click is expected not to return while the error window is open, so this
				// second timer on the same thread records the title of the first other open form
				// and closes it.
				Timer closer = new Timer();
				closer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms)
						if (box != form)
						{
							shown = box.Text;
							closer.Dispose();
							box.Close();
							break;
						}
				};
				closer.Start();
				Find<Button>(form, "btnBurn").PerformClick();
				Assert.True(Find<Button>(form, "btnBurn").Enabled);
				return true;
			});
			Assert.Equal("Nero Burner Error", shown);
			Assert.Empty(Directory.GetFileSystemEntries(this.drive));
		}

		[Fact]
		public void BurnWritesTheFolderOntoTheDisc()
		{
			Directory.CreateDirectory(this.drive);
			string percent = null;
			string log = this.Burn(delegate { }, delegate(Form form) { percent = Find<Label>(form, "lblPercent").Text; });
			Assert.Contains("DVD burned sucessfully", log);
			Assert.Contains("Mode: NERO_BURN_FLAG_DVDP_BURN_30MM_AT_LEAST", log);
			Assert.Equal("100%", percent);
			this.AssertOnDisc(this.drive);
			// "other drive" is never created, which shows that only the selected drive was
			// written.
			Assert.False(Directory.Exists(this.otherDrive));
		}

		[Fact]
		public void EjectAndHighCompatibilityBoxesChangeTheBurn()
		{
			Directory.CreateDirectory(this.drive);
			string log = this.Burn(delegate(Form form)
			{
				Find<CheckBox>(form, "cbEject").Checked = true;
				Find<CheckBox>(form, "cbHighDVDCompat").Checked = false;
			}, delegate { });
			Assert.Contains("DVD burned sucessfully", log);
			Assert.DoesNotContain("30MM", log);
			Assert.False(Directory.Exists(this.drive));
			this.AssertOnDisc(Directory.GetDirectories(this.root, "drive.ejected-*")[0]);
		}

		[Fact]
		public void AbortEndsTheBurnUnsuccessfully()
		{
			Directory.CreateDirectory(this.drive);
			using (FileStream large = File.Create(Path.Combine(this.videoTS, "VTS_01_2.VOB")))
				large.SetLength(100000000);
			string log = this.Burn(delegate { }, delegate(Form form) { Find<Button>(form, "btnAbort").PerformClick(); });
			Assert.Contains("DVD NOT burned sucessfully", log);
			Assert.True(new FileInfo(Path.Combine(this.drive, "VIDEO_TS", "VTS_01_2.VOB")).Length < 100000000);
		}

		[Fact]
		public void BurnOntoAUsedDiscErasesItFirst()
		{
			Directory.CreateDirectory(this.drive);
			// A non-empty drive makes the program erase the disc before it writes.
			File.WriteAllText(Path.Combine(this.drive, "OLD.TXT"), "old");
			string log = this.Burn(delegate { }, delegate { });
			Assert.Contains("DVD(RW) erased sucessfully", log);
			Assert.Contains("DVD burned sucessfully", log);
			Assert.False(File.Exists(Path.Combine(this.drive, "OLD.TXT")));
			this.AssertOnDisc(this.drive);
		}

		[Fact]
		public void AFailedBurnAfterTheEraseEndsTheBurn()
		{
			Directory.CreateDirectory(this.drive);
			File.WriteAllText(Path.Combine(this.drive, "OLD.TXT"), "old");
			using (FileStream large = File.Create(Path.Combine(this.videoTS, "VTS_01_2.VOB")))
				large.SetLength(5000000000L);
			string log = this.Burn(delegate { }, delegate { });
			Assert.Contains("DVD(RW) erased sucessfully", log);
			Assert.Contains("DVD NOT burned sucessfully", log);
		}

		[Fact]
		public void BurnIntoAnEmptyDriveWaitsForADisc()
		{
			// With no drive folder, the burn waits for a disc; the step inserts one only once the
			// wait is both logged and shown in the frmAlert window, and the stub notices it within
			// its one-second poll.
			string log = this.Burn(delegate { }, delegate(Form form)
			{
				if (Log(form).Contains("Requested Media: ") && Application.OpenForms["frmAlert"] != null)
					Directory.CreateDirectory(this.drive);
			});
			Assert.Contains("Detected Media: No disc", log);
			Assert.Contains("DVD burned sucessfully", log);
			this.AssertOnDisc(this.drive);
		}

		[Fact]
		public void RightClickIsRegisteredAndRemoved()
		{
			string command = @"Software\TalneNex\NeroBurner\Burn with NeroBurner";
			foreach (bool enable in new bool[] { true, false })
			{
				// The first run only sets the box; the second run below checks that a fresh start
				// reads the setting back.
				Run(new string[0], delegate(Form form)
				{
					Find<CheckBox>(form, "cbShellIntegration").Checked = enable;
					return true;
				});
				RegistryKey key = Registry.LocalMachine.OpenSubKey(command);
				Assert.Equal(enable, key != null);
				if (enable)
					Assert.Equal("\"" + typeof(frmBurn).Assembly.Location + "\" \"%1\"", key.GetValue(""));
				Run(new string[0], delegate(Form form)
				{
					Assert.Equal(enable, Find<CheckBox>(form, "cbShellIntegration").Checked);
					return true;
				});
			}
		}
	}
}
