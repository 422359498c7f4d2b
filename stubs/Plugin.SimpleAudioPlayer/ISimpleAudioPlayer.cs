// Stand-in for Plugin.SimpleAudioPlayer (not served here): the audio player.
using System;
using System.IO;

namespace Plugin.SimpleAudioPlayer.Abstractions
{
	public interface ISimpleAudioPlayer : IDisposable
	{
		bool IsPlaying { get; }

		bool Load(Stream audioStream);

		void Play();

		void Stop();
	}
}
