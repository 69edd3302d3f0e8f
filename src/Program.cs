using System;
using System.Windows.Forms;

namespace Viewer
{
	public static class Program
	{
		/// <summary>
		/// Loads the model file named by the first argument and runs the main window over it.
		/// </summary>
		[STAThread]
		public static unsafe int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: Viewer <model file>");
				return 1;
			}
			ViewerBackend* backend = Module1.Viewer_LoadModel(args[0]);
			Application.Run(new MainForm(backend, args[0]));
			return 0;
		}
	}
}
