/*
 * Reads command-line switches in order, optionally registers or unregisters virtual camera filters
 * and a virtual microphone driver, then opens the main form unless "-exit" is given. Each external
 * tool runs elevated and is waited on before the next one starts. "-silent" only suppresses the
 * confirmation box if it comes before "-registerVirtualDevices".
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;

namespace WirecastCrashReporter
{
	static class Program
	{
		[DllImport("user32.dll")]
		static extern bool SetProcessDPIAware();

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] argv)
		{
			// SetProcessDPIAware is only available from Windows Vista, which reports major version
			// 6.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				SetProcessDPIAware();
			}

			bool silent = false;

			// Switches act in argument order, and unknown arguments are ignored; for example,
			// "-registerVirtualDevices -exit" registers the devices and then quits without showing
			// the form.
			foreach (string arg in argv)
			{
				switch (arg)
				{
					case "-silent":
						silent = true;
						break;
					case "-registerVirtualDevices":
						RegisterVirtualDevices(silent);
						break;
					case "-unregisterVirtualDevices":
						UnregisterVirtualDevices();
						break;
					case "-exit":
						return;
				}
			}
	
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}

		static void RegisterVirtualDevices(bool silent)
		{
			// Any exception, such as a declined elevation prompt, skips the remaining steps
			// without any message.
			try
			{
				// Two GetDirectoryName calls climb from the executable to the parent of its
				// folder; for example, C:\App\bin\x.exe gives C:\App.
				var installDir = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                
                //Filters
				RegVirtualCam(installDir, "WirecastVirtualCamera.ax", "/s \"{0}\"");
                RegVirtualCam(installDir, "WirecastVirtualCamera64.ax", "/s \"{0}\"");
    
                //Microphone
                var driverLocation = Path.Combine(installDir, "VirtualMicrophone", "driverman.exe");
                var driverLibLocation = Path.Combine(installDir, "VirtualMicrophone", "tsvad.inf");
                RunAsAdmin(driverLocation, string.Format("install \"{0}\" *TSVADPCM", driverLibLocation));

				if (!silent)
				{
					MessageBox.Show(DynamicStrings.Virtual_Devices_Installed);
				}
            }
            catch(Exception)
			{ }

		}
		static void UnregisterVirtualDevices()
		{
			try
			{
				var installDir = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                //Filters
				RegVirtualCam(installDir, "WirecastVirtualCamera.ax", "/s /u \"{0}\"");
                RegVirtualCam(installDir, "WirecastVirtualCamera64.ax", "/s /u \"{0}\"");

                //Microphone
                var driverLocation = Path.Combine(installDir, "VirtualMicrophone", "driverman.exe");
                RunAsAdmin(driverLocation, "remove *TSVADPCM");
            }
            catch(Exception)
            {
            }
		}

        private static void RegVirtualCam(string installDir, string axFile, string argFmt)
		{
			var filterLocation = Path.Combine(installDir, "filters", axFile);
			RunAsAdmin("regsvr32.exe", string.Format(argFmt, filterLocation));
		}

		private static void RunAsAdmin(string app, string args)
		{
			var p = new Process();

			p.StartInfo.FileName = app;
			p.StartInfo.Arguments = args;
			// With UseShellExecute set, the "runas" verb asks Windows for elevation, and
			// WaitForExit keeps the steps sequential.
			p.StartInfo.Verb = "runas";
			p.StartInfo.UseShellExecute = true;
			p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			p.Start();
			p.WaitForExit();
			p.Dispose();
		}
	}
}
