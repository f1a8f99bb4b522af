/*
 * A SelectItem tab that marks selection by tinting its child Image yellow, and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Leaderboard
{
	public class LeaderTabItem : SelectItem 
	{
		Image _image;

		private void Awake()
		{
			_image = transform.Find("Image").GetComponent<Image>();
		}

		public override void SetSelected(bool flag)
		{
			_image.color = flag ? Color.yellow : Color.white;
		}
	}
}
