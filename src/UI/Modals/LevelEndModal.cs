/*
 * End-of-level result screen. ShowResult pauses time, colors the earned stars and writes the score
 * and a translated result phrase. It then picks which section to show from the level and flags and
 * opens itself as a menu modal. Menu and Restart hand scene loading to localUIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Modals;
using UI.Canvas.GameUI;

namespace UI.Modals
{
    public class LevelEndModal : Modal
    {
        public RectTransform starsWrapper;
        public Image[] stars;
        public Text resultText;
        public Text scoreText;

        public RectTransform airplanesWrapper;
        public Text airplanesText;
        public GameObject boys;

        public Color starColor;

        [HideInInspector]
        public MenuModalsWrapper menuModalsWrapper;

        public void Menu()
        {
            localUIManager.instance.LoadLevelsScene(true);
        }

        public void Restart()
        {
            localUIManager.instance.RestartSceneAsync();
        }

        public void ShowResult(int starsCount, int score, bool gameOver, bool showMoney = false)
        {
            // With timeScale 0 scaled-time gameplay stops, while Modal's open animation uses
            // unscaled time and still plays.
            Time.timeScale = 0;

            // Stars are colored from index 0, so starsCount must not exceed stars.Length. With 2,
            // the first two get starColor and the rest keep their current color.
            for (int i = 0; i < starsCount; ++i)
            {
                stars[i].color = starColor;
            }

            scoreText.text = "$ " + score.ToString();
            // Level -1 replaces the stars with the airplane count from WavesManager, for example
            // "12x". Three stars on level 10 also shows the boys object. Otherwise, showMoney
            // hides the stars and shows the score.
            if (GameManager.instance.IsLevel(-1))
            {
                starsWrapper.gameObject.SetActive(false);

                airplanesWrapper.gameObject.SetActive(true);
                airplanesText.text = WavesManager.instance.AirplanesCount.ToString() + "x";
            }
            else if (starsCount == 3 && GameManager.instance.IsLevel(10))
            {
                boys.SetActive(true);
                starsWrapper.gameObject.SetActive(true);
            }
            else if (showMoney)
            {
                starsWrapper.gameObject.SetActive(false);
                scoreText.gameObject.SetActive(true);
            }
            else
            {
                starsWrapper.gameObject.SetActive(true);
            }


            // The result line comes from Translator phrase keys, so its language follows the
            // translator.
            if (gameOver)
            {
                resultText.text = Translator.Instance.GetPhrase("gameOver");
            }
            else
            {
                resultText.text = Translator.Instance.GetPhrase("levelComplete");
            }

            OpenMenuModal();
        }
    }
}
