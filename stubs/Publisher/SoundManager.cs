// Stand-in for the publisher framework's SoundManager: sound layers that remember what plays on
// them and whether they are paused or muted (the engine stand-in plays no audio).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public enum SoundLayer
	{
		Main,
		Music
	}

	public class SoundManager
	{
		class Layer
		{
			public List<string> playing = new List<string>();
			public bool paused;
			public bool muted;
		}

		Dictionary<SoundLayer, Layer> m_Layers = new Dictionary<SoundLayer, Layer>();

		Layer Get(SoundLayer layer)
		{
			Layer state;
			if (!m_Layers.TryGetValue(layer, out state))
			{
				state = new Layer();
				m_Layers[layer] = state;
			}
			return state;
		}

		// A muted layer plays nothing.
		public void PlaySound(List<string> sounds, SoundLayer layer, bool loop)
		{
			Layer state = Get(layer);
			if (state.muted)
				return;
			state.playing = new List<string>(sounds);
			Debug.Log("SoundManager: play " + string.Join(",", sounds) + " on " + layer + (loop ? " (loop)" : ""));
		}

		// Plays for the given seconds; no audio runs here, so only the play is kept.
		public void PlayTimedSound(List<string> sounds, SoundLayer layer, float time)
		{
			PlaySound(sounds, layer, false);
		}

		public void StopSoundLayer(SoundLayer layer)
		{
			Get(layer).playing.Clear();
		}

		public void PauseSoundLayer(SoundLayer layer)
		{
			Get(layer).paused = true;
		}

		public void UnPauseSoundLayer(SoundLayer layer)
		{
			Get(layer).paused = false;
		}

		public bool IsLayerMuted(SoundLayer layer)
		{
			return Get(layer).muted;
		}

		public void PauseAllLayers()
		{
			foreach (SoundLayer layer in System.Enum.GetValues(typeof(SoundLayer)))
				PauseSoundLayer(layer);
		}

		public void UnPauseAllLayers()
		{
			foreach (SoundLayer layer in System.Enum.GetValues(typeof(SoundLayer)))
				UnPauseSoundLayer(layer);
		}

		// Muting stops what plays; sounds asked for while muted are not remembered.
		public void MuteAllLayers()
		{
			foreach (SoundLayer layer in System.Enum.GetValues(typeof(SoundLayer)))
			{
				Get(layer).muted = true;
				StopSoundLayer(layer);
			}
		}

		// The game always passes true; what false would change is not known.
		public void UnMuteAllLayers(bool flag)
		{
			foreach (SoundLayer layer in System.Enum.GetValues(typeof(SoundLayer)))
				Get(layer).muted = false;
		}
	}
}
