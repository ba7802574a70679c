/*
 * Taps the button at (241, 354) through OnMouseDown and checks the off-screen bitmap and the
 * form's private fields. A tap shows the pressed button, then the released one, and plays
 * click.mp3 followed by an excuse named in soundName. All 33 excuses are picked once before any
 * repeats. The hit area ends between y=228 and y=229 on x=241. A tenth tap moves to the round
 * screen, where spin frames run while its clip plays. The form then returns to the button screen
 * with the count reset to zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Xunit;

namespace tt_wm_480.Tests
{
	public class TapTests
	{
		/// <summary>
		/// Colour of the pressed button image, click1, at its first pixel.
		/// </summary>
		static Color Pressed { get { return gameFn.Instance.click1.GetPixel(0, 0); } }

		[Fact]
		public void TapShowsPressedButtonPlaysClickThenAnExcuse()
		{
			using (var run = new Running())
			{
				Assert.True(run.WaitForButtonScreen());
				run.Press(241, 354);
				Assert.Equal("click.mp3", run.Get<string>("curFileName"));
				Assert.True(run.Get<int>("currentSoundLength") > 0);
				Assert.True(Running.WaitFor(() => run.Pixel(241, 354) == Pressed, 1000));
				Assert.True(Running.WaitFor(() => run.Pixel(241, 354) == Running.Released, 1000));

				run.Press(241, 354);
				Assert.Equal(1, run.Get<int>("clickCount"));

				Assert.True(Running.WaitFor(() => run.Get<string>("curFileName") != "click.mp3", 5000));
				// The excuse must be one of soundName's first 33 entries, indices 0 to 32.
				Assert.InRange(Array.IndexOf(run.Get<string[]>("soundName"), run.Get<string>("curFileName")), 0, 32);
				Assert.True(run.WaitForButtonScreen());

				run.Press(241, 354);
				Assert.Equal(2, run.Get<int>("clickCount"));
			}
		}

		[Fact]
		public void ExcusesDoNotRepeatUntilAllThirtyThreeHavePlayed()
		{
			using (var run = new Running())
			{
				Assert.True(run.WaitForButtonScreen());
				var picks = new List<int>();
				// With 34 taps, the first 33 must hold each index 0 to 32 exactly once, and the
				// 34th may be any of them.
				for (int k = 0; k < 34; k++)
				{
					// Only the pressed button's 150 ms is waited for, not the clips, and no tap is
					// a tenth one.
					run.Set("isPlaying", false);
					run.Set("clickCount", 0);
					run.Press(241, 354);
					picks.Add(run.Get<int>("soundIndex"));
					// Waiting for the click thread lets the pressed button's interval end before
					// the next tap.
					run.Get<Thread>("threadClick").Join();
				}
				Assert.Equal(Enumerable.Range(0, 33), picks.Take(33).OrderBy(i => i));
				Assert.InRange(picks[33], 0, 32);
			}
		}

		[Fact]
		public void PressOutsideTheCircleIsAMissAndItsEdgeIsAHit()
		{
			using (var run = new Running())
			{
				Assert.True(run.WaitForButtonScreen());
				// Blanking first shows that a miss still redraws the released button.
				run.Blank();
				run.Press(241, 228);
				Assert.False(run.Get<bool>("isPlaying"));
				Assert.Equal(0, run.Get<int>("clickCount"));
				Assert.Equal(Running.Released, run.Pixel(241, 354));

				run.Press(241, 229);
				Assert.True(run.Get<bool>("isPlaying"));
				Assert.Equal("click.mp3", run.Get<string>("curFileName"));
			}
		}

		[Fact]
		public void TenthTapSpinsThroughAllFramesWhileItsClipPlays()
		{
			using (var run = new Running())
			{
				Assert.True(run.WaitForButtonScreen());
				// Each spin frame is told apart by its top-left pixel, which is read at (5, 5) of
				// the bitmap.
				List<Color> frames = gameFn.Instance.spin.Select(b => b.GetPixel(0, 0)).ToList();
				run.Set("clickCount", 9);
				run.Press(241, 354);
				Assert.Equal(globalConfig.RoundScreen, run.Get<int>("introState"));
				Assert.Equal(33, run.Get<int>("soundIndex"));

				var seen = new HashSet<int>();
				int shown = 0, last = -1;
				bool clipPlayed = false;
				Assert.True(Running.WaitFor(() =>
				{
					int frame = frames.IndexOf(run.Pixel(5, 5));
					// A frame counts only when it differs from the last one seen, so polls every
					// 10 ms that land on the same frame add nothing.
					if (frame >= 0 && frame != last)
					{
						shown++;
						seen.Add(frame);
						last = frame;
					}
					clipPlayed |= run.Get<string>("curFileName") == "sleepy_very_sleepy.mp3";
					return run.Get<int>("introState") == globalConfig.ButtonScreen && !run.Get<bool>("isPlaying");
				}, 15000));
				Assert.True(clipPlayed);
				// Between 26 and 40 frame changes, with 19 distinct frames, means some frames come
				// round more than once.
				Assert.InRange(shown, 26, 40);
				Assert.Equal(19, seen.Count);
				Assert.Equal(Running.Released, run.Pixel(241, 354));
				Assert.Equal(0, run.Get<int>("clickCount"));
			}
		}
	}
}
