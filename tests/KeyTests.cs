/*
 * Drives the form's key handlers through Running.Raise and reads its private fields. It checks
 * that Enter and '5' act as taps on the button and 'a' does nothing. It also checks that Escape is
 * ignored while a clip plays, and that F2 on key-up ends the program once nothing plays.
 */
using System.Windows.Forms;
using Xunit;

namespace tt_wm_480.Tests
{
	public class KeyTests
	{
		[Fact]
		public void EnterAndFiveTapTheButtonOtherKeysDoNothing()
		{
			using (var run = new Running())
			{
				Assert.True(run.WaitForButtonScreen());
				run.Raise("OnKeyPress", new KeyPressEventArgs('a'));
				Assert.Equal(0, run.Get<int>("clickCount"));

				run.Raise("OnKeyPress", new KeyPressEventArgs('\r'));
				Assert.True(run.Get<bool>("isPlaying"));
				Assert.Equal("click.mp3", run.Get<string>("curFileName"));
				run.Raise("OnKeyPress", new KeyPressEventArgs('5'));
				Assert.Equal(1, run.Get<int>("clickCount"));

				Assert.True(run.WaitForButtonScreen());
				run.Raise("OnKeyPress", new KeyPressEventArgs('5'));
				Assert.Equal(2, run.Get<int>("clickCount"));
			}
		}

		[Fact]
		public void EscapeAndF2QuitOnlyWhenNothingPlays()
		{
			using (var run = new Running())
			{
				Assert.True(run.WaitForButtonScreen());
				// The tap starts a clip, so the Escape that follows must leave the form open.
				run.Press(241, 354);
				run.Raise("OnKeyUp", new KeyEventArgs(Keys.Escape));
				Assert.False(run.Form.IsDisposed);

				Assert.True(run.WaitForButtonScreen());
				run.Raise("OnKeyUp", new KeyEventArgs(Keys.F2));
				Assert.True(run.Program.Join(5000));
				Assert.True(run.Form.IsDisposed);
			}
		}
	}
}
