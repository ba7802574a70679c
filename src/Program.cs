using System;
using System.Windows.Forms;

namespace tt_wm_480
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main()
		{
			// Blocks until mainForm closes, and the program ends when Run returns.
			Application.Run(new mainForm());
		}
	}
}
