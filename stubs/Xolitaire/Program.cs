// Stand-in for the Xolitaire game, which is not in this repository: the installer packs it under
// the product's name and Play starts it. It only opens a window titled with its own file name.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Xolitaire
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Form game = new Form();
			game.Text = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
			Application.Run(game);
		}
	}
}
