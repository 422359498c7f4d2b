// Stand-in for Plugin.SimpleAudioPlayer (not served here): a speaker that plays nothing; a sound ends at once.
using System.IO;

namespace Plugin.SimpleAudioPlayer.Abstractions
{
	internal class SilentAudioPlayer : ISimpleAudioPlayer
	{
		private Stream stream;

		public bool IsPlaying => false;

		public bool Load(Stream audioStream)
		{
			stream = audioStream;
			return stream != null;
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Dispose()
		{
			stream = null;
		}
	}
}
