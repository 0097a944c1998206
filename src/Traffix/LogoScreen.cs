/*
 * Fades in a loading image while the main menu scene loads in the background, holding that scene's
 * activation for five seconds unless the saved cloud preference says otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Traffix
{
	public class LogoScreen : MonoBehaviour 
	{
		readonly float FadeTime = 1f;
		readonly float WaitTime = 5f;
		public Image Loading;

		Color _clear = new Color(1f, 1f, 1f, 0f);

		AsyncOperation loadLevel;

		void Start()
		{
			Loading.gameObject.SetActive(false);
			StartCoroutine(ShowLogo());
		}

		IEnumerator ShowLogo()
		{
			Loading.color = _clear;
			Loading.gameObject.SetActive(true);

			GameHelper.Helper.ChangeUIColor(Loading, Color.white, FadeTime);

			loadLevel = SceneManager.LoadSceneAsync(SceneLoader.MainMenuIndex);
			// Activation starts enabled only when the "UsingCloud" key exists with value 0; a
			// missing key or any other value waits out WaitTime.
			loadLevel.allowSceneActivation = PlayerPrefs.HasKey("UsingCloud") && PlayerPrefs.GetInt("UsingCloud") == 0;

			yield return new WaitForSeconds(WaitTime);

			loadLevel.allowSceneActivation = true;
		}
	}
}
