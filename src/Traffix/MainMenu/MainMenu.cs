/*
 * Drives the main menu. Awake loads saved data for the current sign-in state and publishes the
 * static Instance, Start creates a screen fader if none exists, and Update quits on a second
 * Escape press within the toast's display time. The play button opens the tutorial while its entry
 * is still Locked, and opens the level select screen otherwise.
 */
using UnityEngine;
using GameHelper;
using GameHelper.UI;
using UnityEngine.UI;
using Traffix.SavedData;

namespace Traffix.MainMenu
{
	public class MainMenu : MonoBehaviour
	{
		[SerializeField] private GraphicRaycaster ParentRaycaster;
		[SerializeField] private float FadeDuration = 0.5f;
		[SerializeField] private Transform ScreenFaderPrefab;
		[SerializeField, Header("Fade Settings")] private SpriteRenderer Cover;

		[Header("Sounds")]
		public AudioClip Forward;
		public AudioClip Backward;
		public AudioClip ScrollValueChangeSFX;
		[SerializeField] private Button SoundBtn;

		public static MainMenu Instance { get; private set; }

		private void Awake()
		{
			GameManager.LoadData(Social.Active.localUser.authenticated);
			Instance = this;
			Singleton<SoundManager>.Instance.OnMainMenuStart();
		}

		bool _exit;
		void Start()
		{
			if (Singleton<ScreenFader>.Instance == null)
				Instantiate(ScreenFaderPrefab);
			SoundBtn.interactable = !SoundManager.Muted;
		}

		void Update()
		{
			// Quit game if escape is pressed
			if (LevelSelectScreen.Instance.gameObject.activeSelf == false && Input.GetKeyDown(KeyCode.Escape))
			{
				if (_exit)
					QuitGame();
				else
				{
					_exit = true;
					var t = Singleton<Toast>.Instance;

					GameHelper.Helper.Instance.WaitAndDo(t.FadeDuration + t.Wait, () => _exit = false);
					Toast.ShowNotification();
				}
			}
		}

		public void OnPlayDown()
		{
			SoundManager.PlaySound(Forward);
			if (GameProgress.StarsReceived[0] == LevelState.Locked)
			{
				LoadTutorial();
				ParentRaycaster.enabled = false;
			}
			else
			{
				LevelSelectScreen.ShowUI();
			}
		}

		public void OnSoundDown()
		{
			var curStatus = SoundManager.Muted;
			// Sets the button from the old value before flipping it, so interactable always equals
			// "not muted", matching Start.
			SoundBtn.interactable = curStatus;
			SoundManager.Muted = !curStatus;
		}

		public void QuitGame()
		{
			Application.Quit();
		}

		void LoadTutorial()
		{
			GameManager.LoadLevelAsynced(0);
		}

		/// <summary>
		/// Despite its name, it only records that the level select screen should start hidden.
		/// </summary>
		public static void ShowUI() { LevelSelectScreen.HideUI(); }

		/// <summary>
		/// Shows the cover fully opaque, waits 0.5 seconds, fades it to clear over FadeDuration and
		/// deactivates it 0.01 seconds after the fade ends.
		/// </summary>
		public void Show()
		{
			if (Cover != null)
			{
				Cover.gameObject.SetActive(true);
				Cover.color = new Color(1f, 1f, 1f, 1f);

				GameHelper.Helper.Instance.WaitAndDo(0.5f, () =>
				{
					GameHelper.Helper.ChangeSpriteColor(Cover, Color.clear, FadeDuration);
					GameHelper.Helper.Instance.WaitAndDo(FadeDuration + 0.01f, () =>
					{
						Cover.gameObject.SetActive(false);
					});
				});
			}
		}
	}
}
