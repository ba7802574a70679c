// Stand-in for the device's Microsoft.WindowsCE.Forms (the Windows Mobile orientation API), which
// can't be had off the device. It holds the device's orientation, starting in portrait (Angle0).
namespace Microsoft.WindowsCE.Forms
{
	public enum ScreenOrientation
	{
		Angle0 = 0,
		Angle90 = 90,
		Angle180 = 180,
		Angle270 = 270
	}

	public static class SystemSettings
	{
		public static ScreenOrientation ScreenOrientation { get; set; }
	}
}
