// Stand-in for Plugin.Media (not served here): gives the camera stand-in.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
	public static class CrossMedia
	{
		public static IMedia Current { get; } = new MediaImplementation();
	}
}
