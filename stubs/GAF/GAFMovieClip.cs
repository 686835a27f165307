// Stand-in for the GAF animation plugin's movie clip: play() starts a frame counter that Update advances.
using UnityEngine;

namespace GAF.Core
{
	public class GAFMovieClip : MonoBehaviour
	{
		public int currentFrame;

		private bool playing;

		public void play()
		{
			playing = true;
		}

		private void Update()
		{
			if (playing)
			{
				currentFrame++;
			}
		}
	}
}
