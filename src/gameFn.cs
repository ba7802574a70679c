/*
 * Loads the game's bitmaps, a frame array and an embedded music stream once into one shared
 * object, and draws bitmaps with pure white treated as transparent. Callers reach everything
 * through Instance, and fields stay null until LoadGame has run, so LoadGame must come before any
 * drawing that reads them.
 */
using System.Windows.Forms;
using System.Drawing;
using System.IO;


namespace tt_wm_480
{
	internal class gameFn
	{
		#region Game Variables
		/// <summary>
		/// Becomes true only after every field is assigned, so repeat LoadGame calls do nothing.
		/// </summary>
		public bool doneLoading = false;
		#endregion
		
		#region Form Variables
		public Stream musicStream;
		public Bitmap back;
		public Bitmap back0;
		public Bitmap click0;
		public Bitmap click1;
		public Bitmap click2;
		public Bitmap gbg;
		public Bitmap i;
		public Bitmap i0;
		public Bitmap icon;
		public Bitmap info;
		public Bitmap loading;
		public Bitmap url;
		/// <summary>
		/// Holds 19 frames in order, so index 0 is s1 and index 18 is s19.
		/// </summary>
		public Bitmap[] spin;
		#endregion
		
		/// <summary>
		/// Private, so Instance is the only object of this class.
		/// </summary>
		private gameFn()
		{
		}
		#region Load Game
		public void  LoadGame()
		{
			if (!this.doneLoading)
			{
				back = Properties.Resources.back;
				back0 = Properties.Resources.back0;
				click0 = Properties.Resources.click0;
				click1 = Properties.Resources.click1;
				click2 = Properties.Resources.click2;
				gbg = Properties.Resources.gbg;
				i = Properties.Resources.i;
				i0 = Properties.Resources.i0;
				icon = Properties.Resources.icon;
				info = Properties.Resources.info;
				loading = Properties.Resources.loading;
				url = Properties.Resources.url;
				// GetManifestResourceStream returns null when no embedded resource has exactly
				// this name.
				musicStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("sound/birth.mp3");
				spin = new Bitmap[] {
					Properties.Resources.s1,
					Properties.Resources.s2,
					Properties.Resources.s3,
					Properties.Resources.s4,
					Properties.Resources.s5,
					Properties.Resources.s6,
					Properties.Resources.s7,
					Properties.Resources.s8,
					Properties.Resources.s9,
					Properties.Resources.s10,
					Properties.Resources.s11,
					Properties.Resources.s12,
					Properties.Resources.s13,
					Properties.Resources.s14,
					Properties.Resources.s15,
					Properties.Resources.s16,
					Properties.Resources.s17,
					Properties.Resources.s18,
					Properties.Resources.s19
				};
				// Set last, so an exception part way through leaves the flag false and a later
				// call loads again.
				this.doneLoading = true;
			}
		}
		#endregion
		#region Draw Functions
		public void drawTransparentImage(Graphics g, Bitmap image, int x, int y)
		{
			System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
			// A key range of White to White makes only pure white pixels transparent.
			attr.SetColorKey(Color.White, Color.White);
			int width = image.Width;
			int height = image.Height;
			g.DrawImage(image, new Rectangle(x, y, width, height), 0, 0, width, height, GraphicsUnit.Pixel, attr);
			attr.Dispose();
		}
		/// <summary>
		/// Unlike the overload above, x and y can be an anchor point rather than the top-left
		/// corner, chosen by globalConfig alignment constants.
		/// </summary>
		public void drawTransparentImage(Graphics g, Bitmap image, int x, int y, int vertical, int horizontal)
		{
			System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
			attr.SetColorKey(Color.White, Color.White);
			int width = image.Width;
			int height = image.Height;
			// VCENTER centres the image on y and BOTTOM puts its bottom edge on y. Any
			// other value keeps y as the top.
			switch (vertical)
			{
				case globalConfig.VCENTER:
					y -= height / 2;
					break;
				case globalConfig.BOTTOM:
					y -= height;
					break;
			}
			// HCENTER centres on x and RIGHT puts the right edge on x. For example, width 41, x 100
			// and HCENTER give x 80, because 41/2 truncates to 20.
			switch (horizontal)
			{
				case globalConfig.HCENTER:
					x -= width / 2;
					break; 
				case globalConfig.RIGHT:
					x -= width;
					break;
			}
			g.DrawImage(image, new Rectangle(x, y, width, height), 0, 0, width, height, GraphicsUnit.Pixel, attr);
			attr.Dispose();
		}
		#endregion
		/// <summary>
		/// Built when the class is first initialised, which happens through the private
		/// constructor.
		/// </summary>
		public static readonly gameFn Instance = new gameFn();
	}
}
