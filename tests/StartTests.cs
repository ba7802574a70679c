/*
 * Checks the start and the lifecycle of the form. The loading bar fills from left to right before
 * the button screen replaces it. Activation redraws the button onto a blanked bitmap. Closing the
 * form stops the spin and click threads. Portrait is held while the program runs, and the
 * orientation it started with comes back when it quits.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Device = Microsoft.WindowsCE.Forms;

namespace tt_wm_480.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Colour of the loading bar, sampled along row y=555 from x=5 at the left to x=475 at the
		/// right.
		/// </summary>
		static readonly Color Bar = Color.FromArgb(182, 57, 56);

		[Fact]
		public void LoadingBarFillsThenButtonScreenShows()
		{
			using (var run = new Running())
			{
				// The loading image's own colour still shows at the right end while that part of
				// the bar is unfilled.
				Color loading = gameFn.Instance.loading.GetPixel(0, 0);
				// Part-way: the loading screen with the first segment drawn and the last not yet.
				Assert.True(Running.WaitFor(() => run.Pixel(5, 555) == Bar && run.Pixel(475, 555) == loading, 5000));
				Assert.Equal(globalConfig.LoadingScreen, run.Get<int>("introState"));
				Assert.True(run.WaitForButtonScreen());
				// On the button screen the bar's row holds the background image's colour again.
				Assert.Equal(gameFn.Instance.gbg.GetPixel(0, 0), run.Pixel(5, 555));
			}
		}

		[Fact]
		public void ActivatedRedrawsButtonScreenAndClosingStopsWorkers()
		{
			using (var run = new Running())
			{
				Assert.True(run.WaitForButtonScreen());
				run.Blank();
				run.Raise("OnActivated", EventArgs.Empty);
				Assert.Equal(Running.Released, run.Pixel(241, 354));

				// A tenth tap starts the spin and the click threads; closing stops both.
				run.Set("clickCount", 9);
				// With the count preset to 9, this tap is the tenth.
				run.Press(241, 354);
				Thread spin = run.Get<Thread>("threadRound");
				Thread click = run.Get<Thread>("threadClick");
				Assert.True(spin.IsAlive);
				// Close runs synchronously on the form's thread, so both threads must already have
				// ended when Invoke returns.
				run.Form.Invoke((MethodInvoker)run.Form.Close);
				Assert.False(spin.IsAlive);
				Assert.False(click.IsAlive);
			}
		}

		[Fact]
		public void PortraitIsForcedWhileRunningAndTheStartOrientationComesBackOnQuit()
		{
			// The stub's orientation is one static value shared by all tests, which run one at a
			// time, so it is set here and reset to Angle0 at the end.
			Device.SystemSettings.ScreenOrientation = Device.ScreenOrientation.Angle90;
			using (var run = new Running())
			{
				Assert.Equal(Device.ScreenOrientation.Angle0, Device.SystemSettings.ScreenOrientation);
				Assert.True(run.WaitForButtonScreen());

				Device.SystemSettings.ScreenOrientation = Device.ScreenOrientation.Angle270;
				run.Raise("OnResize", EventArgs.Empty);
				// The redraw on activation goes through Render, which turns the device back.
				run.Raise("OnActivated", EventArgs.Empty);
				Assert.Equal(Device.ScreenOrientation.Angle0, Device.SystemSettings.ScreenOrientation);

				run.Raise("OnKeyUp", new KeyEventArgs(Keys.Escape));
				Assert.True(run.Program.Join(5000));
				// Quitting puts back Angle90, the orientation set before the program started.
				Assert.Equal(Device.ScreenOrientation.Angle90, Device.SystemSettings.ScreenOrientation);
				Device.SystemSettings.ScreenOrientation = Device.ScreenOrientation.Angle0;
			}
		}
	}
}
