// Stand-in for Plugin.SimpleAudioPlayer (not served here): creates the silent player.
using Plugin.SimpleAudioPlayer.Abstractions;

namespace Plugin.SimpleAudioPlayer
{
	public static class CrossSimpleAudioPlayer
	{
		public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new SilentAudioPlayer();
	}
}
