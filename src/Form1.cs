using System.Windows.Forms;

namespace WirecastCrashReporter
{
	// The main window.
	class Form1 : Form
	{
		public Form1()
		{
			Text = "Crash Reporter";
		}
	}
}
