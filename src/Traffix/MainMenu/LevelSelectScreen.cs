/*
 * Builds a scrollable list of level buttons, one per build scene after SceneLoader.ExtraLevel,
 * plus a language picker, and fades the whole screen in and out. Awake creates and configures the
 * buttons, Start hands them to the scrollers, picks starting indices and decides visibility, and
 * Update, once Show has finished fading, highlights the selected entries and plays a sound when
 * the selection changes. Static fields carry state across scene reloads: ToShowUI decides whether
 * the next Start shows the screen, and choosing a language saves it and reloads the active scene.
 */
using GameHelper.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using Traffix.SavedData;

namespace Traffix.MainMenu
{
	public partial class LevelSelectScreen : MonoBehaviour
	{
		[SerializeField] private GraphicRaycaster ParentRaycaster;
		[SerializeField] private bool VisibleOnStart;

		/// <summary>
		/// Null means use the inspector's VisibleOnStart; ShowUI sets true, and HideUI and Hide set
		/// false. Being static, it survives the scene reload done on language save.
		/// </summary>
		private static bool? ToShowUI = null;

		/// <summary>
		/// The first instance to wake keeps this reference; a later one destroys its own
		/// gameObject.
		/// </summary>
		public static LevelSelectScreen Instance { get; private set; }

		public Button PlayButton;
		public Button HomeButton;

		public Button CloudButtonOn;
		public Button CloudButtonOff;

		private bool _usingCloud = false;

		public TextMeshProUGUI playText;

		[Header("Level List Settings")]
		public LevelButton FirstButton;
		public RectTransform LevelListBox;
		public UIVerticalScroller ScrollObject;
		public Sprite[] StarsSprites;

		/// <summary>
		/// Keys are lowercase language codes; a code not listed here is shown as the raw code from
		/// validLanguages.
		/// </summary>
		private Dictionary<string, string> _languageNames = new Dictionary<string, string>()
		{
			{ "en", "English" },
			{ "pt_br", "Português (Brasil)" },
			{ "zh", "中文" },
			{ "nl", "Nederlands" },
			{ "fi", "Suomalainen" },
			{ "fr", "Français" },
			{ "de", "Deutsche" },
			{ "id", "Indonesia" },
			{ "it", "Italiano" },
			{ "ja", "日本人" },
			{ "ko", "한국어" },
			{ "pt_pt", "Português" },
			{ "es", "Español" },
			{ "ru", "русский" },
			{ "tr", "Türk" },
			{ "vi", "Tiếng Việt" },
			{ "ar", "عربى" }
		};

		[SerializeField, Header("Fade Setting")] private Image Background;
		[SerializeField] private Image Line;
		[SerializeField] private float BGFadeDuration = 1f;
		[SerializeField] private float TextFadeInWait = 1.5f;
		[SerializeField] private float TextFadeInTime = 1f;

		[SerializeField] private MainMenu MainScreen;

		private LevelButton[] allButton;
		/// <summary>
		/// GetMapName appends "Level{n}" to load a LevelData asset from Resources.
		/// </summary>
		private static string LeveDataFolderPath = "Data/LevelData/";
		/// <summary>
		/// Set by SelectLevel, read once by the next Start and then reset to -1, which means no
		/// override.
		/// </summary>
		private static int SelectLevelIndex = -1;
		private int LastUnlockedLevel;
		private bool Visible = false;
		private bool _preloadBackground = false;
		/// <summary>
		/// Starts at 0, so the first Update with a different scroller index plays the scroll sound.
		/// </summary>
		private int _lastSelected;

		[Header("Language List Settings")]
		public GameObject LanguagesMenu;
		public GameObject LanguagePrefab;
		public UIVerticalScroller LanguagesScrollObject;
		public Button LanguagesButton;
		/// <summary>
		/// IndexOf gives -1 when the user language is not in validLanguages.
		/// </summary>
		private static int LastSelectLanguageIndex = -1;

		/// <summary>
		/// Converts a build index to a list index; for example, with ExtraLevel 1, build index 5
		/// selects button 4.
		/// </summary>
		public static void SelectLevel(int buildIndex)
		{
			SelectLevelIndex = buildIndex - SceneLoader.ExtraLevel;
		}

		/// <summary>
		/// allButton must be allocated before ConfigureLevelButton writes into it. FirstButton
		/// becomes entry 0, and the clones are parented under LevelListBox in index order, so list
		/// position matches level index.
		/// </summary>
		private void Awake()
		{
			if (Instance == null)
				Instance = this;
			else
				Destroy(gameObject);

			// Creating all button
			int levelCount = SceneManager.sceneCountInBuildSettings - SceneLoader.ExtraLevel;
			allButton = new LevelButton[levelCount];

			ConfigureLevelButton(FirstButton, 0);

			for (int i = 1; i < levelCount; i++)
			{
				LevelButton lb = Instantiate(FirstButton, LevelListBox);
				ConfigureLevelButton(lb, i);
			}
		}

		/// <summary>
		/// Every button is already configured in Awake, so its level state can be read here.
		/// </summary>
		private void Start()
		{
			playText.text = LocalizationManager.GetMessage("play");
			// Adding All button to array
			int lastUnlockedLevel = 0;
			ScrollObject._arrayOfElements = new GameObject[allButton.Length];
			for (int i = 0; i < allButton.Length; i++)
			{
				ScrollObject._arrayOfElements[i] = allButton[i].gameObject;
				// Keeps the highest index that is not Locked, even with locked levels before it;
				// states Unlocked, Locked, Unlocked give 2.
				if (allButton[i].CurrentLevelState != LevelState.Locked)
					lastUnlockedLevel = i;
			}

			// Modifying last unlocked level if needed (when making new level)
			if (SelectLevelIndex == -1)
				LastUnlockedLevel = lastUnlockedLevel;
			else
			{
				LastUnlockedLevel = SelectLevelIndex;
				SelectLevelIndex = -1;
			}

			// The scroller stays disabled until Show enables it, so StartingIndex is set before it
			// starts running.
			ScrollObject.enabled = false;

			ScrollObject.StartingIndex = LastUnlockedLevel;

			LanguagesButton.gameObject.SetActive(true);
			_usingCloud = false;
			CloudButtonOn.gameObject.SetActive(false);
			CloudButtonOff.gameObject.SetActive(false);

			string lang = LocalizationManager.userLanguage;
			List<string> validLang = LocalizationManager.validLanguages;

			LanguagesScrollObject._arrayOfElements = new GameObject[validLang.Count];
			for (int i = 0; i < validLang.Count; i++)
			{
				// Language buttons go under the scroller's first child's first child, in
				// validLanguages order, so scroller index equals language index.
				GameObject langButton = Instantiate(LanguagePrefab, LanguagesScrollObject.transform.GetChild(0).GetChild(0));
				langButton.GetComponent<LevelButton>().CityName = _languageNames.ContainsKey(validLang[i].ToLower()) ? _languageNames[validLang[i].ToLower()] : validLang[i];
				LanguagesScrollObject._arrayOfElements[i] = langButton;
			}
			LastSelectLanguageIndex = validLang.IndexOf(lang);
			LanguagesScrollObject.StartingIndex = LastSelectLanguageIndex;

			LevelButton.Dull = DullLevelButton;
			LevelButton.Bright = BrightLevelButton;

			// Once ShowUI or HideUI has run, ToShowUI overrides the inspector value for every
			// later load.
			VisibleOnStart = ToShowUI == null ? VisibleOnStart : ToShowUI.Value;
			Visible = false;
			if (VisibleOnStart == false)
				Hide();
			else
			{
				// While preloading, SetAllToTransparent leaves the background opaque and Show
				// fades it in with zero duration; Show itself waits 0.01 seconds.
				_preloadBackground = true;
				SetAllToTransparent();
				GameHelper.Helper.Instance.WaitAndDo(0.01f, () =>
				{

					Show();
				});
			}
		}

		private void Update()
		{
			// Nothing is highlighted and the play button is not updated until Show's fades finish
			// or after Hide.
			if (Visible == false)
				return;

			// The scroller index is used directly to index allButton, so both arrays must have the
			// same length.
			int index = ScrollObject.SelectedIndex;
			for (int i = 0; i < allButton.Length; i++)
			{
				if (i == index)
					allButton[i].MakeButtonBright();
				else
					allButton[i].MakeButtonDull();
			}

			if (_lastSelected != index)
			{
				ScrollValueChanged();
				_lastSelected = index;
			}

			// The play button is visible for any state other than Locked.
			PlayButton.gameObject.SetActive(allButton[index].CurrentLevelState != LevelState.Locked);

			// Language highlighting runs only while the language menu is open.
			if (LanguagesMenu.activeSelf == false)
				return;

			List<string> validLang = LocalizationManager.validLanguages;
			int LangIndex = LanguagesScrollObject.SelectedIndex;
			for (int i = 0; i < validLang.Count; i++)
			{
				if (i == LangIndex)
					LanguagesScrollObject._arrayOfElements[i].GetComponent<LevelButton>().MakeButtonBright();
				else
					LanguagesScrollObject._arrayOfElements[i].GetComponent<LevelButton>().MakeButtonDull();
			}

			// Keeping LastSelectLanguageIndex in step with the scroller is what
			// OnSaveLanguagesButtonDown relies on.
			if (LastSelectLanguageIndex != LangIndex)
			{
				ScrollValueChanged();
				LastSelectLanguageIndex = LangIndex;
			}
		}

		/// <summary>
		/// Records true first, so a screen loaded later starts visible; an existing instance is
		/// reactivated and shown at once.
		/// </summary>
		public static void ShowUI()
		{
			ToShowUI = true;
			if (Instance != null)
			{
				Instance.gameObject.SetActive(true);
				Instance.Show();
			}
		}

		/// <summary>
		/// Only records the choice; the current instance is not touched.
		/// </summary>
		public static void HideUI()
		{
			ToShowUI = false;
		}

		/// <summary>
		/// With defaults, the background fades over 1 second, the other elements start at 1.5
		/// seconds and fade over 1 second, and Visible turns true at 2.5 seconds.
		/// _preloadBackground is cleared at once, so later calls fade the background normally.
		/// </summary>
		public void Show()
		{
			GameHelper.Helper.ChangeUIColor(Background, Color.white, _preloadBackground ? 0f : BGFadeDuration);
			ScrollObject.enabled = true;
			ScrollObject.GetComponent<ScrollRect>().enabled = true;

			GameHelper.Helper.Instance.WaitAndDo(TextFadeInWait, () =>
			{
				GameHelper.Helper.ChangeUIColor(Line, Color.white, TextFadeInTime);
				GameHelper.Helper.ChangeUIColor(PlayButton.image, Color.white, TextFadeInTime);
				GameHelper.Helper.ChangeUIColor(HomeButton.image, Color.white, TextFadeInTime);
				GameHelper.Helper.ChangeUIColor(CloudButtonOff.image, Color.white, TextFadeInTime);
				GameHelper.Helper.ChangeUIColor(CloudButtonOn.image, Color.white, TextFadeInTime);
				GameHelper.Helper.ChangeUIColor(LanguagesButton.image, Color.white, TextFadeInTime);

				foreach (var item in allButton)
					item.FadeIn(TextFadeInTime);

				GameHelper.Helper.Instance.WaitAndDo(TextFadeInTime, () =>
				{
					Visible = true;
				});
			});

			_preloadBackground = false;
		}

		/// <summary>
		/// The object is deactivated 0.01 seconds after the fades end, and Line fades in at most
		/// 0.1 seconds. For Hide(0.5), Line takes 0.1 seconds, the rest 0.5 seconds, and
		/// deactivation comes at 0.51 seconds. Visible is cleared immediately, which stops Update.
		/// </summary>
		public void Hide(float duration = 0f)
		{
			ScrollObject.enabled = false;
			ScrollObject.GetComponent<ScrollRect>().enabled = false;

			GameHelper.Helper.Instance.WaitAndDo(duration + 0.01f, () =>
			{
				gameObject.SetActive(false);
			});

			if (LanguagesMenu.activeSelf)
				LanguagesMenu.SetActive(false);

			var transparent = new Color(1f, 1f, 1f, 0f);

			GameHelper.Helper.ChangeUIColor(Background, transparent, duration);
			GameHelper.Helper.ChangeUIColor(Line, transparent, Mathf.Min(0.1f, duration));
			GameHelper.Helper.ChangeUIColor(PlayButton.image, transparent, duration);
			GameHelper.Helper.ChangeUIColor(HomeButton.image, transparent, duration);
			GameHelper.Helper.ChangeUIColor(CloudButtonOff.image, transparent, duration);
			GameHelper.Helper.ChangeUIColor(CloudButtonOn.image, transparent, duration);
			GameHelper.Helper.ChangeUIColor(LanguagesButton.image, transparent, duration);

			foreach (var item in allButton)
				item.FadeOut(duration);

			// Only a value already set is overwritten, so a screen never told to show keeps using
			// its inspector flag.
			if (ToShowUI != null)
				ToShowUI = false;

			Visible = false;
		}

		private void SetAllToTransparent()
		{
			// Keeps each color's RGB and sets only alpha to zero.
			System.Action<MaskableGraphic> func = (g) => { g.color = GameHelper.Helper.ChangeColorAlpha(g.color, 0f); };
			if (_preloadBackground == false)
				func(Background);
			func(Line);
			func(PlayButton.image);
			func(HomeButton.image);

			func(LanguagesButton.image);

			func(CloudButtonOff.image);
			func(CloudButtonOn.image);

			foreach (var item in allButton)
				item.SetActiveUIColor(new Color(1f, 1f, 1f, 0f));
		}

		/// <summary>
		/// The scroller index is used as the level index for both the unlock check and the load.
		/// Disabling the raycaster blocks further clicks while the level loads.
		/// </summary>
		public void PlayButtonDown()
		{
			SoundManager.PlaySound(MainMenu.Instance.Forward);
			int index = ScrollObject.SelectedIndex;
			if (GameProgress.LevelUnlocked(index))
			{
				GameManager.LoadLevelAsynced(index);
				ParentRaycaster.enabled = false;
			}
			else
			{
				PlayButton.gameObject.SetActive(false);
			}
		}


		public void OnHomeDown()
		{
			SoundManager.PlaySound(MainMenu.Instance.Backward);
			Hide(0.5f);
			MainScreen.Show();
		}

		/// <summary>
		/// _usingCloud starts false on every Start, and the two buttons always show opposite states
		/// after a press.
		/// </summary>
		public void OnCloudButtonDown()
		{
			_usingCloud = !_usingCloud;

			CloudButtonOn.gameObject.SetActive(_usingCloud);
			CloudButtonOff.gameObject.SetActive(!_usingCloud);

			GameHelper.Singleton<GameManager>.Instance.TurnOnOffCloud(_usingCloud);
			SoundManager.PlaySound(MainMenu.Instance.Backward);
		}

		/// <summary>
		/// Does nothing while the menu is open; otherwise it resets the scroller to the current
		/// language before showing it.
		/// </summary>
		public void OnLanguagesButtonDown()
		{
			if (LanguagesMenu.activeSelf)
				return;

			List<string> validLang = LocalizationManager.validLanguages;
			LastSelectLanguageIndex = validLang.IndexOf(LocalizationManager.userLanguage);
			LanguagesScrollObject.StartingIndex = LastSelectLanguageIndex;
			LanguagesMenu.SetActive(true);
			LanguagesScrollObject.SnapToElement(LastSelectLanguageIndex);
		}

		/// <summary>
		/// The choice is saved to PlayerPrefs under "Language", then the scene reloads so every
		/// text is rebuilt in the new language.
		/// </summary>
		public void OnSaveLanguagesButtonDown()
		{
			List<string> validLang = LocalizationManager.validLanguages;

			LocalizationManager.userLanguage = validLang[LastSelectLanguageIndex];
			PlayerPrefs.SetString("Language", validLang[LastSelectLanguageIndex]);
			LanguagesMenu.SetActive(false);
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}

		private void ScrollValueChanged()
		{
			SoundManager.PlaySound(MainMenu.Instance.ScrollValueChangeSFX);
		}

		/// <summary>
		/// Names the button "Level {index}", sets its localized location name and sets its state
		/// and star sprites from GameProgress.StarsReceived[index].
		/// </summary>
		void ConfigureLevelButton(LevelButton lb, int index)
		{
			lb.name = $"Level {index}";
			lb.CityName = LocalizationManager.GetMessage(GetMapName(index));
			lb.ChangeLevelState(GameProgress.StarsReceived[index], StarsSprites);
			allButton[index] = lb;
		}

		/// <summary>
		/// Index 0 uses the "Tutorial" message key. Any other index is turned into a build index,
		/// then the number in the scene file name selects the LevelData asset. A scene file
		/// "12.unity" loads "Data/LevelData/Level12", and its Location is returned.
		/// </summary>
		string GetMapName(int index)
		{
			// Handling tutorial
			if (index == 0)
				return "Tutorial";

			index += SceneLoader.ExtraLevel;

			// Getting level number
			int buildIndex = GetSceneNumber(index);

			var lvl = Resources.Load<LevelData>($"{LeveDataFolderPath}Level{buildIndex}");
			return lvl.Location;
		}

		/// <summary>
		/// Takes the scene file name up to its first dot and parses it as an integer; a non-numeric
		/// name makes int.Parse throw.
		/// </summary>
		int GetSceneNumber(int buildIndex)
		{
			var path = SceneUtility.GetScenePathByBuildIndex(buildIndex);
			path = System.IO.Path.GetFileName(path);
			path = path.Split('.')[0];
			return int.Parse(path);
		}
	}

}
