/*
 * Top status bar showing money, airplane and passenger counters, year, star progress and a
 * terminal warning flash. Awake resets the counters and the star fill. Game code then calls the
 * public methods to fill stars, flash the terminal icon, or swap the star display for an airplane
 * count.
 */
using System.Collections;
using UI.Canvas.GameUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class StatusBar : CanvasChild
	{
		public TextAnimation moneyText;
		public TextAnimation airplanesCurrentText;
		public Text airplanesMaxText;
		public TextAnimation personsCurrentText;
		public TextAnimation personsMaxText;

		public RectTransform airplanesWrapper;
		public RectTransform airplaneIconsWrapper;

		public RectTransform airplanesCountWrapper;
		public Text airplanesCountText;

		public Image starsBG;
		public Image starsProgress;
		public Image[] stars;

		public Image terminalImage;
		public Sprite terminalNormalSprite;
		public Sprite terminalWarningSpirte;

		public Text yearText;

		public Button vehiclesButton;
		public Button buildingsButton;
		public Button menuButton;

		private Coroutine terminalCoroutine;

		void Awake()
		{
			// RemoveAllListeners clears only listeners added from code. Listeners set up in the
			// inspector stay attached.
			vehiclesButton.onClick.RemoveAllListeners();
			buildingsButton.onClick.RemoveAllListeners();
			menuButton.onClick.RemoveAllListeners();

			airplanesCurrentText.Text("0", false);
			airplanesMaxText.text = "0";
			personsCurrentText.Text("0", false);
			personsMaxText.Text("0", true);

			yearText.text = globalUIManager.instance.yearLevel;
			starsProgress.fillAmount = 0;
		}

		/// <summary>
		/// Once the fill reaches 1, later calls change nothing. For example, 0.4 sets the fill and
		/// shows GameManager's star count. 1.2 clamps the fill to 1 and shows 3 stars. Exactly 1.0
		/// takes the else branch, sets the fill to 1 and locks it.
		/// </summary>
		public void SetStarsProgress(float value)
		{
			if (starsProgress.fillAmount < 1.0f)
			{
				if (value > 1.0f)
				{
					starsProgress.fillAmount = 1.0f;
					ShowStars(3);
				}
				else
				{
					starsProgress.fillAmount = value;
					ShowStars(GameManager.instance.GetStarsCount());
				}
			}
		}

		/// <summary>
		/// A flash already running is not restarted, so repeated warnings during a flash are
		/// ignored.
		/// </summary>
		public void TerminalWarning()
		{
			if (terminalCoroutine == null)
			{
				terminalCoroutine = StartCoroutine(IE_Terminal());
			}
		}

		public void HideStars()
		{
			starsBG.gameObject.SetActive(false);
			starsProgress.gameObject.SetActive(false);
		}

		public void HideAirplanes()
		{
			airplanesWrapper.gameObject.SetActive(false);
		}

		public void ShowAirplanesCount()
		{
			HideStars();
			SetAirplanesCountText("0");
			airplanesCountWrapper.gameObject.SetActive(true);
		}

		public void SetAirplanesCountText(string text)
		{
			airplanesCountText.text = text + "x";
		}

		/// <summary>
		/// This only turns stars on and never hides any. It also assumes the stars array holds at
		/// least count entries.
		/// </summary>
		void ShowStars(int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (!stars[i].gameObject.activeSelf)
				{
					stars[i].gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Six 0.2 s steps alternate warning and normal, ending on the normal sprite after about
		/// 1.2 s. Clearing the handle at the end lets the next warning start a new flash.
		/// </summary>
		IEnumerator IE_Terminal()
		{
			for (int i = 0; i < 6; i++)
			{
				if (i % 2 == 0)
				{
					terminalImage.sprite = terminalWarningSpirte;
				}
				else
				{
					terminalImage.sprite = terminalNormalSprite;
				}

				yield return new WaitForSeconds(0.2f);
			}

			terminalCoroutine = null;
		}
	}
}
