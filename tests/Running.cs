using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tt_wm_480.Tests
{
	/// <summary>
	/// Runs the program from its entry point on a thread of its own and reaches into the form it
	/// opens: its fields, its off-screen bitmap and its events.
	/// </summary>
	class Running : IDisposable
	{
		/// <summary>The colour of the released button, click0.</summary>
		public static Color Released { get { return gameFn.Instance.click0.GetPixel(0, 0); } }

		public readonly mainForm Form;
		public readonly Thread Program;

		public Running()
		{
			Program = new Thread(() => typeof(mainForm).Assembly.EntryPoint.Invoke(null, null));
			Program.Start();
			Assert.True(WaitFor(() => Application.OpenForms.Count > 0, 10000), "no form opened");
			Form = (mainForm)Application.OpenForms[0];
		}

		public T Get<T>(string name)
		{
			return (T)Field(name).GetValue(Form);
		}

		public void Set(string name, object value)
		{
			Field(name).SetValue(Form, value);
		}

		static FieldInfo Field(string name)
		{
			return typeof(mainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}

		/// <summary>Raises an event through the form's own On method, on the form's thread.</summary>
		public void Raise(string onEvent, EventArgs e)
		{
			MethodInfo m = typeof(Form).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null);
			Form.Invoke((MethodInvoker)(() => m.Invoke(Form, new object[] { e })));
		}

		public void Press(int x, int y)
		{
			Raise("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		/// <summary>The colour of the off-screen bitmap that the form copies to the screen.</summary>
		public Color Pixel(int x, int y)
		{
			return Get<Bitmap>("offScreenBitmap").GetPixel(x, y);
		}

		public static bool WaitFor(Func<bool> done, int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (!done())
			{
				if (DateTime.Now > end)
					return false;
				Thread.Sleep(10);
			}
			return true;
		}

		/// <summary>Waits until taps are accepted and the released button is drawn.</summary>
		public bool WaitForButtonScreen()
		{
			return WaitFor(() => Get<int>("introState") == globalConfig.ButtonScreen && !Get<bool>("isPlaying") && !Get<Thread>("soundThread").IsAlive
				&& Pixel(241, 354) == Released, 15000);
		}

		/// <summary>Blanks the off-screen bitmap on the form's thread, so that a redraw shows.</summary>
		public void Blank()
		{
			Form.Invoke((MethodInvoker)(() => Get<Graphics>("offScreenGraphics").Clear(Color.Black)));
		}

		public void Dispose()
		{
			if (Program.IsAlive && !Form.IsDisposed)
				Form.Invoke((MethodInvoker)Form.Close);
			Assert.True(Program.Join(10000), "the program did not end");
		}
	}
}
