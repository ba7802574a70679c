using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace tt_wm_480
{
	public class mainForm : System.Windows.Forms.Form
	{
		private System.Drawing.Bitmap offScreenBitmap;
		private System.Drawing.Graphics offScreenGraphics;
		private System.Drawing.Graphics onScreenGraphics;
		public static Size GameArea;

        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private string path;
		private int introState;
		private int clickCount;
		private int soundIndex;
		private int haveClickCount;
		private int randomIndex;
		private string[] soundName;
		public static Random random;
		private bool isClick;
		private bool isPlaying;
		private System.Collections.Generic.List<int> overSounds;
		private ThreadStart starterRound;
		private Thread threadRound;
		private ThreadStart starterClick;
		private Thread threadClick;
		private ThreadStart soundStart;
		private Thread soundThread;
		private delegate void paintAll();
		private delegate void delePlay();
		private IntPtr soundHandle;
		private int currentPosition = 0;
		private int currentSoundLength = 0;
		private string curFileName;
		private bool orientationChanged = false;
		private Microsoft.WindowsCE.Forms.ScreenOrientation initialOrientation;

		public mainForm()
		{
			
			GameArea = this.ClientSize;
			initialOrientation = Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation;
			if (initialOrientation != Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0)
			{
				try{
					Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0;
					// After turning to portrait, a 640 by 480 client area is swapped to 480 by
					// 640. GameArea keeps the size from before the change, for resetScreen.
					if (this.ClientSize.Width == globalConfig.gHeight && this.ClientSize.Height == globalConfig.gWidth)
						this.ClientSize = new Size(globalConfig.gWidth, globalConfig.gHeight);
					orientationChanged = false;
				}
				catch(Exception) { }
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The off-screen bitmap is sized once from the client area. All drawing goes to it,
			// and doPaint copies it to the screen.
			offScreenBitmap = new System.Drawing.Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
			offScreenGraphics = Graphics.FromImage(offScreenBitmap);
			offScreenGraphics.Clear(Color.White);

			gameFn.Instance.LoadGame();
			onScreenGraphics = this.CreateGraphics();

			introState = globalConfig.LoadingScreen;
			// Indices 0..32 are the excuse pool, 33 is the tenth-tap clip and 34 is the click.
			// Other code uses these positions by number, so the order matters.
			this.soundName=new string[]{"accelorator_stuck.mp3","bank_robber.mp3","birth.mp3","car_gone_crazy.mp3","car_two_speeds.mp3",
										"caveman.mp3","chasing_dog.mp3","cops_paychecks.mp3","couldnt_go_under_it.mp3","crazy_tailwind.mp3",
										"donut_factory.mp3","escaped_cheetah.mp3","foot_very_very_heavy.mp3","i_am_lost.mp3",
										"kidney.mp3","kilometers.mp3","lead_foot.mp3","lovely_sunglasses.mp3","my_friend_medication.mp3",
										"never_heard_speedlimit.mp3","not_faster_everyone_slower.mp3","paintjob_car.mp3","paying_attention.mp3",
										"quality_control_radar_gun.mp3","repealed_speed_limit.mp3","rude_not_to_speed.mp3","siren_still_working.mp3",
										"sleep_driving.mp3","speedometer.mp3","testing_reflexes.mp3","tornado.mp3","very_long_name.mp3",
										"wedding.mp3","sleepy_very_sleepy.mp3","click.mp3"};
			this.path=globalConfig.GetApplicationDirectory()+Path.DirectorySeparatorChar;
			
			starterClick=new ThreadStart(paintClick);
			random=new Random();
			resetOverSounds();

			soundStart=new ThreadStart(soundTarget);
			soundThread=new Thread(soundStart);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// mainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 640);
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "mainForm";
			this.Text = "mainForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mainForm_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.mainForm_Paint);
			this.Activated += new System.EventHandler(this.mainForm_Activated);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mainForm_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.mainForm_Closing);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mainForm_KeyUp);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mainForm_KeyPress);
			this.Resize += new System.EventHandler(this.mainForm_Resize);
			this.ResumeLayout(false);
		}
		#endregion

		private void soundTarget()
		{
			// Polls the stream time in ms until it reaches the clip length, then stops the stream
			// and closes FMOD.
			currentPosition = PPC.GetTime(soundHandle);
			while (currentPosition < currentSoundLength)
			{
				currentPosition = PPC.GetTime(soundHandle);
				soundThread.Join(1);
			}
			stopSound();
			// After the click ends, the loop waits until changeSound has replaced the click index.
			// It then plays the chosen clip through Invoke, so the player starts on the form's
			// thread.
			if (curFileName == this.soundName[34])
			{
				while (soundIndex == 34)
					soundThread.Join(1);

				this.Invoke(new delePlay(playSound));
			}
			else
			{
				// A finished non-click clip ends the tap. On the button screen the button is
				// redrawn and taps are accepted again. On the spin screen, RoundScreen drops to
				// ButtonScreen so paintRound can leave its loop.
				if (isPlaying)
				{
					isClick = false;
					if (introState == globalConfig.ButtonScreen)
					{
						isPlaying = false;
						paintButton(false, false);
					}
					else
					{
						if (introState == globalConfig.RoundScreen)
							introState = globalConfig.ButtonScreen;
					}
				}
				soundThread.Abort();
			}
		}

		private void playSound()
		{
			try
			{
				// The previous polling thread is aborted first so it cannot call stopSound on the
				// stream opened below. FMOD is initialised for every clip because stopSound closes
				// it after each one.
				this.soundThread.Abort();
				PPC.Init(22050, 16, 0);
				curFileName = this.soundName[soundIndex];
				IntPtr mem=PPC.GetStream(this.path+curFileName);
				this.soundHandle=PPC.Open(mem,304,0,0);
				currentSoundLength=PPC.GetLengthMs(soundHandle);
				PPC.Play(0,this.soundHandle);
				
				// A Thread cannot be restarted after it has run, so each clip gets a new poller.
				soundThread=new Thread(soundStart);
				soundThread.Start();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}


		/// <summary>
		/// Same as playSound() but with an explicit index. changeSound uses it for the click.
		/// </summary>
		private void playSound(int sindex)
		{
			try
			{
				this.soundThread.Abort();
				PPC.Init(22050, 16, 0);
				curFileName = this.soundName[sindex];
				IntPtr mem = PPC.GetStream(this.path + curFileName);
				this.soundHandle = PPC.Open(mem, 304, 0, 0);
				currentSoundLength = PPC.GetLengthMs(soundHandle);
				PPC.Play(0, this.soundHandle);

				soundThread = new Thread(soundStart);
				soundThread.Start();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void stopSound()
		{
			PPC.Stop(this.soundHandle);
			PPC.Close();
		}

		private void resetOverSounds()
		{
			this.overSounds=new System.Collections.Generic.List<int>();
			// Fills 0..32 only, leaving out the tenth-tap clip and the click.
			for(int i=0;i<33;i++)
				this.overSounds.Add(i);
		}

		private void doPaint()
		{
			Render();
			
			onScreenGraphics.DrawImage(offScreenBitmap, 0,0, this.ClientRectangle, GraphicsUnit.Pixel);
		}


		private void paintLoading()
		{
			// Twenty 24-pixel segments fill the 480-pixel width at y = 550. At 50 ms each, the bar
			// takes about one second.
			Rectangle r = new Rectangle(0,550,24,10);
			Brush b = new SolidBrush(Color.FromArgb(182,57,56));
			offScreenGraphics.DrawImage(gameFn.Instance.loading, 0,0);

			for(int i=0;i<20;i++)
			{
				offScreenGraphics.FillRectangle(b,r);
				r.Offset(24,0);

				this.Invoke(new paintAll(doPaint));
				Thread.Sleep(50);
			}

			introState=globalConfig.ButtonScreen;
			paintButton(false,false);
		}

		private void paintClick()
		{
			if (introState == globalConfig.ButtonScreen)
			{
				this.isClick = true;
				paintButton(true, false);
				// Holds the pressed image for 150 ms before the released button is redrawn.
				threadClick.Join(150);
				paintButton(false, false);

				this.isClick = false;
			}
		}
	
		private void paintButton(bool btClick, bool infoClick)
		{
			offScreenGraphics.Clear(Color.White);
			offScreenGraphics.DrawImage(gameFn.Instance.gbg, 0,0);
			if(btClick)  offScreenGraphics.DrawImage(gameFn.Instance.click1, 113, 226);
			else offScreenGraphics.DrawImage(gameFn.Instance.click0, 113, 226);
			 // paintButton is called from worker threads, so the copy to the screen is marshalled
			 // to the form's thread.
			 this.Invoke(new paintAll(doPaint));
		}
		

		/// <summary>
		/// Left empty so the background is not erased before the off-screen bitmap is copied over
		/// the client area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Do Nothing
		}

		
		private void mainForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Loading runs inside the first Paint and sets introState to ButtonScreen when
			// done, so later paints skip it.
			if(introState==globalConfig.LoadingScreen) paintLoading();			
		}


		private void paintRound()
		{
			int i=0;
			// Runs at least 26 frames, cycling the 19 spin images, and keeps going while the
			// special clip plays on RoundScreen. At 200 ms per frame the minimum is about 5.2 s.
			while(introState==globalConfig.RoundScreen || i<=25)
			{
				// While the pressed-button image is up, no frame is drawn and the frame counter is
				// held.
				if (!this.isClick)
				{
					offScreenGraphics.DrawImage(gameFn.Instance.spin[i % 19], 0, 0);
					i++;
					this.Invoke(new paintAll(doPaint));
					this.threadRound.Join(200);
				}
				else
					threadRound.Join(200);
			}

			introState=globalConfig.ButtonScreen;
			paintButton(false,false);
			this.isPlaying=false;
		}

		private void resetPlayer()
		{
		}

		
		private void changeSound()
		{
			isClick=true;
			this.clickCount++;

			threadClick=new Thread(starterClick);
			threadClick.Start();

			// The click (index 34) starts first. soundIndex is then overwritten below with the
			// clip to follow, and the sound thread waits for that change before playing it.
			soundIndex=34;
			this.playSound(this.soundIndex);

			// Every tenth tap plays clip 33 with the spin animation instead of a pool clip.
			// clickCount then restarts at 0.
			if(this.clickCount==10)
			{
				try
				{
					introState = globalConfig.RoundScreen;
					this.soundIndex = 33;
					starterRound = new ThreadStart(paintRound);
					threadRound = new Thread(starterRound);
					threadRound.Start();
				}
				catch (Exception) { }
				clickCount = 0;
			}
			else
			{
				// overSounds always holds 33 - haveClickCount entries, so the modulus gives a
				// valid index into it. After 5 picks, 28 clips remain and the index falls in
				// 0..27. Removing the pick keeps a clip from repeating until all 33 have played.
				randomIndex=Math.Abs(random.Next()%(33-haveClickCount));
				soundIndex=this.overSounds[randomIndex];
				overSounds.RemoveAt(randomIndex);
				haveClickCount++;
				// Once all 33 excuse clips have played, the pool is refilled with 0..32 and the
				// cycle restarts. The tenth-tap clip never draws from the pool.
				if (haveClickCount == 33)
				{
					haveClickCount = 0;
					resetOverSounds();
				}
			}
		}

		private void mainForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int x=e.X;
			int y=e.Y;
			switch(introState)
			{
				case globalConfig.ButtonScreen:
					if(!isPlaying)
					{if(checkPoint(x,y)==0)	paintButton(false,false); else
					if(checkPoint(x,y)==1)	
					{
						// isPlaying blocks further taps until the clip finishes. soundTarget or
						// paintRound clears it.
						isPlaying=true;
						this.changeSound();
						this.isClick=true;
					}}
					break;
			}
		}

		private void mainForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int x=e.X;
			int y=e.Y;
			switch(introState)
			{
				case globalConfig.ButtonScreen:
					if(!isPlaying)
					{
						if(checkPoint(x,y)==1)	{if(isClick) paintButton(true,false);} else
							paintButton(false,false);
					}
					break;
			}
		}

		

		private int checkPoint(int x, int y)
		{
			// 0 means no hit, and it is always returned outside the button screen.
			int r=0;
			switch(introState)
			{
				case globalConfig.ButtonScreen:
					// Button hit test: a circle of radius 125 centred at (241, 354), since 125 *
					// 125 = 15625. A tap at (241, 229) lies on the edge and counts.
					if ((241 - x) * (241 - x) + (354 - y) * (354 - y) <= 15625) r = 1; else
						if (new Rectangle(387, 57, 30, 29).Contains(x, y)) r = 2;
					break;
			}
			return r;
		}

		private void mainForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			switch(e.KeyChar)
			{
				case '\r':case '5':
					e.Handled=true;
					if(!isPlaying)
					{
						isPlaying=true;
						this.changeSound();
						this.isClick=true;
					}
					break;
			}
		}

		private void mainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Worker threads are stopped before the form goes away. The sound poller is aborted
			// without waiting for it.
			if (threadRound != null)
			{
				threadRound.Abort();
				threadRound.Join();
				threadRound = null;
			}
			if (threadClick != null)
			{
				threadClick.Abort();
				threadClick.Join();
				threadClick = null;
			}
			if (this.soundThread != null)
			{
				this.soundThread.Abort();
				this.soundThread = null;
			}
		}

		private void mainForm_Activated(object sender, System.EventArgs e)
		{
			// On reactivation the button screen is redrawn, keeping the pressed state if a tap is
			// in progress.
			if(introState==globalConfig.ButtonScreen)
			{
				this.paintButton(this.isClick,false);
			}
		}



		private void mainForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Escape:case Keys.F2:
					// Exit is allowed only on the button screen with nothing playing. The
					// orientation is restored before the threads are stopped and the form closes.
					if(!isPlaying && introState==globalConfig.ButtonScreen)
					{
						e.Handled=true;
						this.resetScreen();

						if (threadRound != null)
						{
							threadRound.Abort();
							threadRound = null;
						}
						if (threadClick != null)
						{
							threadClick.Abort();
							threadClick = null;
						}
						if (this.soundThread != null)
						{
							this.soundThread.Abort();
							this.soundThread = null;
						}
						this.resetPlayer();
						Close();
						Dispose();
						Application.Exit();
					}
					break;
			}
		}

		private void mainForm_Resize(object sender, System.EventArgs e)
		{
			// Each resize flags any non-portrait orientation for CheckOrientation.
			if (Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation != Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0)
				orientationChanged = true;
			else
				orientationChanged = false;
		}

		/// <summary>
		/// Returns false only when forcing portrait fails. The flag is cleared once it succeeds.
		/// </summary>
		private bool CheckOrientation()
		{
			if (orientationChanged)
			{
				try
				{
					Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation.Angle0;
					orientationChanged = false;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return true;
		}

		private void Render()
		{
			if (!CheckOrientation())
				return;
		}

		/// <summary>
		/// Reset display to state prior to orientation change
		/// </summary>
		private void resetScreen()
		{
			// Acts only when the orientation differs from initialOrientation, and then also
			// returns the client size to GameArea.
			if (Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation != initialOrientation)
			{
				// Reset orientation
				try
				{
					Microsoft.WindowsCE.Forms.SystemSettings.ScreenOrientation = initialOrientation;
				}
				catch (Exception)
				{
					MessageBox.Show("This sample was unable to set the orientation back to the original state.");
				}
				this.ClientSize = GameArea;
			}
		}

	}
	
	/// <summary>
    /// Class PPC serve for play the sound
    /// </summary>
    public class PPC
    {

        /// <summary>
        /// Low memory- Alloc fixed memory
        /// </summary>
        public const int LMEM_FIXED = 0;
		/// <summary>
		/// Low memory- Alloc moveable memory
		/// </summary>
        public const int LMEM_MOVEABLE = 2;
		/// <summary>
		/// Low memory - Initializes memory contents to zero.
		/// </summary>
        public const int LMEM_ZEROINIT = 64;

		const int POWER_FORCE = 4096;   
		const int POWER_STATE_ON = 65536; // flag to turn device ON

		/// <summary>
		/// The LocalAlloc function allocates the specified number of bytes from the heap.
		/// </summary>
		/// <param name="uFlags"></param>
		/// <param name="uBytes"></param>
		/// <returns></returns>
        [DllImport("coredll.dll", EntryPoint = "LocalAlloc", SetLastError = true)]
        public static extern IntPtr LocalAlloc(uint uFlags, uint uBytes);

		/// <summary>
		/// The LocalFree function frees the specified local memory object and invalidates its handle.
		/// </summary>
		/// <param name="hMem"></param>
		/// <returns></returns>
		[DllImport("coredll.dll", EntryPoint = "LocalFree", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

		/// <summary>
		/// The LocalReAlloc function changes the size or attributes of a specified local memory object.
		/// </summary>
		/// <param name="hMem"></param>
		/// <param name="uBytes"></param>
		/// <param name="fuFlags"></param>
		/// <returns></returns>
        [DllImport("coredll.dll", EntryPoint = "LocalReAlloc", SetLastError = true)]
        public static extern IntPtr LocalReAlloc(IntPtr hMem, uint uBytes, uint fuFlags);

#region FMOD api

		/// <summary>
		/// Init the FSOUND sytems, which would do pre-perpare for playing sound file
		/// </summary>
		/// <param name="mixrate"></param>
		/// <param name="maxsoftwarechannels"></param>
		/// <param name="flags"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Init", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool Init(int mixrate, int maxsoftwarechannels, int flags);

		/// <summary>
		/// Get the leng of sound file
		/// </summary>
		/// <param name="fstream"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_GetLength", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int GetLength(IntPtr fstream);

		/// <summary>
		/// Get the leng of sound file , which unit is MS.
		/// </summary>
		/// <param name="fstream"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_GetLengthMs", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int GetLengthMs(IntPtr fstream);

		/// <summary>
		/// Get the position of playing sound file.
		/// </summary>
		/// <param name="fstream"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_GetPosition", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern uint GetPosition(IntPtr fstream);

		/// <summary>
		/// Get the postion of playing sound file.
		/// </summary>
		/// <param name="fstream"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_GetTime", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int GetTime(IntPtr fstream);

		/// <summary>
		/// Open a sound file
		/// </summary>
		/// <param name="data"></param>
		/// <param name="mode"></param>
		/// <param name="offset"></param>
		/// <param name="length"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_Open", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr Open(IntPtr data, int mode, int offset, int length);

		/// <summary>
		/// Play the sound file
		/// </summary>
		/// <param name="channel"></param>
		/// <param name="fstream"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_Play", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int Play(int channel, IntPtr fstream);

		/// <summary>
		/// Set the playing position for the sound file.
		/// </summary>
		/// <param name="fstream"></param>
		/// <param name="position"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_SetPosition", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool SetPosition(IntPtr fstream, uint position);

		/// <summary>
		/// Stop a sound file which would stop player 
		/// </summary>
		/// <param name="fstream"></param>
		/// <returns></returns>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Stream_Stop", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool Stop(IntPtr fstream);

		/// <summary>
		/// Close the FSOUND system
		/// </summary>
        [DllImport("fmodce.dll", EntryPoint = "FSOUND_Close", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern void Close();
#endregion

        /// <summary>
        /// Ture on the power
        /// </summary>
        /// <param name="psState"></param>
        /// <param name="StateFlags"></param>
        /// <param name="Options"></param>
        /// <returns></returns>
        [DllImport("coredll.dll", EntryPoint = "SetSystemPowerState", SetLastError = true)]
        public static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

		private static GCHandle h;

		/// <summary>
		/// Get a pointer to byte for the specified Unicode character string.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static System.IntPtr GetStream(String filename)
        {
            // FMOD receives the file name as a null-terminated byte string in the default code
            // page.
            byte[] b=Encoding.Default.GetBytes(filename+'\0');
			// The previous name is unpinned: FMOD has already opened its file.
			if (h.IsAllocated)
				h.Free();
			h = GCHandle.Alloc(b, GCHandleType.Pinned);

			// On a version 1 runtime the pinned address is moved 4 bytes forward so that it points
			// at the first byte of the string.
			if (Environment.Version.Major == 1)
				return new System.IntPtr(h.AddrOfPinnedObject().ToInt32() + 4);
			else
				return h.AddrOfPinnedObject();
        }

       
		/// <summary>
		/// Change a string to byte ,then alloc memory for play the sound.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static IntPtr getStream_New(String filename)
        {
            byte[] b = Encoding.Default.GetBytes(filename + '\0');
			// The block is zero-filled. The bytes are copied only when the allocation succeeded,
			// otherwise IntPtr.Zero is returned.
			IntPtr hMem = PPC.LocalAlloc(PPC.LMEM_ZEROINIT, (uint)b.Length);

			if (hMem != IntPtr.Zero)
			{
				System.Runtime.InteropServices.Marshal.Copy(b, 0, hMem, b.Length);
			}

			return hMem;
        }
    }

    /// <summary>
    /// LoadingScreen, ButtonScreen and RoundScreen are the values of introState in mainForm.
    /// </summary>
    class globalConfig
    {
		public static bool firstRun = true;

		/// <summary>
		/// Screen height is 640
		/// </summary>
		public const int gHeight = 640;
		/// <summary>
		/// Screen and sprites - Vertical centered - Be aware of collisions!
		/// </summary>
		public const int gHalfHeight = gHeight / 2;
		/// <summary>
		///  Screen width is 480
		/// </summary>
		public const int gWidth = 480;
		/// <summary>
		///  Screen and sprites - Horizontal centered - Be aware of collisions!
		/// </summary>
		public const int gHalfWidth = gWidth / 2;

		/// <summary>
		/// Loading and trademark screen
		/// </summary>
		public const int LoadingScreen = 0;
		/// <summary>
		/// It is the button screen
		/// </summary>
		public const int ButtonScreen = 1;
		/// <summary>
		/// It is the info screen
		/// </summary>
		public const int InfoScreen = 2;
		/// <summary>
		/// It is the round sound playing screen
		/// </summary>
		public const int RoundScreen = 3;

		/// <summary>
		/// when the player enter info screen from button screen
		/// </summary>
		public const int ButtonToInfo = 4;
		/// <summary>
		///  when the player enter button screen from info screen
		/// </summary>
		public const int InfoToButton = 57;

		/// <summary>
		/// Anchor constant value,which indicate to take the Bottom align
		/// </summary>
		public const int BOTTOM = 0;
		/// <summary>
		/// Anchor constant value, which indecate to take the HCENTER align
		/// </summary>
		public const int HCENTER = 1;
		/// <summary>
		///  Anchor constant value, which indecate to take the Left align	
		/// </summary>
		public const int LEFT = 2;
		/// <summary>
		/// Anchor constant value, which indecate to take the Right align	
		/// </summary>
		public const int RIGHT = 3;
		/// <summary>
		/// Anchor constant value, which indecate to take the Top align	
		/// </summary>
		public const int TOP = 4;
		/// <summary>
		/// Anchor constant value, which indecate to take the Vcenter align		
		/// </summary>
		public const int VCENTER = 5;
		/// <summary>
		/// Get the base address of this application
		/// </summary>
		/// <returns></returns>
		public static string GetApplicationDirectory()
		{
			return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
		}
    }
}
