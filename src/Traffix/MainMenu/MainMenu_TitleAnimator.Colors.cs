using UnityEngine;

namespace Traffix.MainMenu
{
	public partial class MainMenu_TitleAnimator
	{
		// The road cycles through these after the intro; two or more.
		[SerializeField] private Color[] RoadColors;
	}
}
