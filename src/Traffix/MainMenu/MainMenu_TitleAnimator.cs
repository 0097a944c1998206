/*
 * Plays the title animation once per run, tracked by a static flag. The first time, Awake hides
 * every animated word and Start shows them one after another; on later loads the animators are
 * disabled instead. After the last word, the road switches to a fixed sprite and cycles through
 * RoadColors endlessly.
 */
using UnityEngine;
using UnityEngine.UI;
using GameHelper;

namespace Traffix.MainMenu
{
	public partial class MainMenu_TitleAnimator : MonoBehaviour
	{
		static bool AnimationPlayed = false;

		[SerializeField] private Animator[] AllAnimators;

		[SerializeField, Header("Road Settings")] private SpriteRenderer RoadRenderer;
		[SerializeField] private Sprite RoadSprite;
		[SerializeField] private float waitTimeForNextWord = 0.3f;
		[SerializeField] private float RoadColorDuration = 3f;

		private void Awake()
		{
			if (AnimationPlayed == false)
			{
				foreach (var a in AllAnimators)
					a.gameObject.SetActive(false);
			}
			else
			{
				foreach (var a in AllAnimators)
					a.enabled = false;
			}
		}

		private void Start()
		{
			if (AnimationPlayed == false)
				LoopAnimation(0);
		}

		/// <summary>
		/// Each call activates one word and schedules the next after waitTimeForNextWord; once past
		/// the last word, it sets up the road and starts color cycling at index 1, because index 0
		/// is applied directly.
		/// </summary>
		void LoopAnimation(int i)
		{
			if (i >= AllAnimators.Length)
			{
				AnimationPlayed = true;
				RoadRenderer.GetComponent<Animator>().enabled = false;
				RoadRenderer.sprite = RoadSprite;
				RoadRenderer.color = RoadColors[0];

				LoopRoadColor(1);
			}
			else
			{
				AllAnimators[i].gameObject.SetActive(true);
				Helper.Instance.WaitAndDo(waitTimeForNextWord, () =>
				{
					LoopAnimation(i + 1);
				});
			}

		}

		void LoopRoadColor(int i)
		{
			Helper.ChangeSpriteColor(RoadRenderer, RoadColors[i], RoadColorDuration);
			// Wraps to 0 after the last color; with three colors the order is 1, 2, 0, 1 and so
			// on, each step waiting RoadColorDuration plus 0.01 seconds.
			i = (i == RoadColors.Length - 1) ? 0 : i + 1;
			Helper.Instance.WaitAndDo(RoadColorDuration + 0.01f, () =>
			{
				LoopRoadColor(i);
			});
		}
	}
}
