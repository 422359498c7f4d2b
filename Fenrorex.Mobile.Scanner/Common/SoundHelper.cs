/*
 * Plays one of six embedded WAV sounds chosen by SoundType. Each call creates a new player, waits
 * in 100 ms steps until playback ends, then stops and disposes it. Play is async void, so callers
 * cannot await it; any failure is caught inside and written to the event log instead of reaching
 * the caller.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Fenrorex.Mobile.Scanner.Resources;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Plugin.SimpleAudioPlayer;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common
{
	public static class SoundHelper
	{
		public static string LabelErrorPlayingSound { get; } = $"Error when playing sound. Error message: ";

		/// <summary>
		/// Sounds are looked up by their full manifest resource names in the assembly that holds
		/// ImageResourceExtension.
		/// </summary>
		private static readonly Assembly assembly = typeof(ImageResourceExtension).GetTypeInfo().Assembly;
		private static readonly IEventLogSqlHelper eventHelper = DependencyService.Get<IEventLogSqlHelper>();

		public static async void Play(SoundType soundType)
		{
			try
			{
				string soundPath = null;
				var player = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();

				switch (soundType)
				{
					case SoundType.Info:
						soundPath = "Fenrorex.Mobile.Scanner.Resources.Sounds.info.wav";
						break;
					case SoundType.SuccessScanByCamera:
						soundPath = "Fenrorex.Mobile.Scanner.Resources.Sounds.successScanByCamera.wav";
						break;
					case SoundType.SuccessIdentifyScannedProd:
						soundPath = "Fenrorex.Mobile.Scanner.Resources.Sounds.successIdentifyScannedProd.wav";
						break;
					case SoundType.ErrorIdentifyScannedProd:
						soundPath = "Fenrorex.Mobile.Scanner.Resources.Sounds.errorIdentifyScannedProd.wav";
						break;
					case SoundType.Success:
						soundPath = "Fenrorex.Mobile.Scanner.Resources.Sounds.success.wav";
						break;
					case SoundType.Error:
						soundPath = "Fenrorex.Mobile.Scanner.Resources.Sounds.error.wav";
						break;

				}
				// A SoundType with no case leaves soundPath null, so this call throws and the
				// error is logged instead of a sound being played.
				using (var soundStream = assembly.GetManifestResourceStream(soundPath))
				{
					player.Load(soundStream);
					player.Play();
					await Task.Delay(TimeSpan.FromMilliseconds(100));

					// IsPlaying is polled every 100 ms, so the method keeps the stream and the
					// player alive until the sound has finished.
					while (player.IsPlaying)
					{
						await Task.Delay(TimeSpan.FromMilliseconds(100));
					}

					player.Stop();
					soundStream.Close();
					player.Dispose();
				}
			}
			catch (Exception e)
			{
				// Only the inner exception's message is logged after the fixed prefix; an
				// exception with no inner one leaves just the prefix.
				await eventHelper.AddEvent(EventCode.scanner_app_error, $"{LabelErrorPlayingSound}{e.InnerException?.Message}", true);
			}
		}
	}

}
