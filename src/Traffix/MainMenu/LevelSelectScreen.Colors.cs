using UnityEngine;

namespace Traffix.MainMenu
{
	public partial class LevelSelectScreen
	{
		[SerializeField] private Color DullLevelButton;
		[SerializeField] private Color BrightLevelButton;
	}
}
