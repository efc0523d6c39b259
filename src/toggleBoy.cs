/*
 * Animates a language toggle: a ball slides between anchors A and B while two flag images fade.
 * Start snaps straight to the state for the current language. Each Update then eases toward the
 * translator's current language. toggleLangBoyOhBoy switches between cs and en and saves the new
 * language, and the animation follows on the next frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class toggleBoy : MonoBehaviour {
    public Transform A;
    public Transform B;
    public float speed;
    public float not_transparent_boy_wow;

    float transparency_CZ;
    float transparency_EN;

    public Image flag_cz;
    public Image flag_en;

    public Transform toggleBall;

    // Use this for initialization
    void Start () {
        Translator.Lang curlang = Translator.Instance.GetCurrentLanguage();
        // cs puts the ball at B with the CZ flag fully opaque; any other language uses A, with the
        // EN flag opaque.
        if (curlang == Translator.Lang.cs){
            toggleBall.position = B.position;
            transparency_CZ = 1;
            transparency_EN = not_transparent_boy_wow;
        }else{
            toggleBall.position = A.position;
            transparency_CZ = not_transparent_boy_wow;
            transparency_EN = 1;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Lerp by a fixed fraction per frame gives an eased approach: with speed 0.1 the ball
        // covers 10% of the remaining distance each frame and only ever gets close to the target.
        Translator.Lang curlang = Translator.Instance.GetCurrentLanguage();
        if (curlang == Translator.Lang.cs){
            toggleBall.position = Vector3.Lerp(toggleBall.position, B.position, speed);
            transparency_CZ = Mathf.Lerp(transparency_CZ, 1, speed);
            transparency_EN = Mathf.Lerp(transparency_EN, not_transparent_boy_wow, speed);
        }
        else{
            toggleBall.position = Vector3.Lerp(toggleBall.position, A.position, speed);
            transparency_CZ = Mathf.Lerp(transparency_CZ, not_transparent_boy_wow, speed);
            transparency_EN = Mathf.Lerp(transparency_EN, 1, speed);
        }

        // Only the alpha changes between frames; the colour channels stay fixed.
        flag_cz.color = new Color(255, 255, 255, transparency_CZ);
        flag_en.color = new Color(255, 255, 255, transparency_EN);
    }

    public void toggleLangBoyOhBoy()
    {
        Translator.Lang curlang = Translator.Instance.GetCurrentLanguage();
        if (curlang == Translator.Lang.cs){
            Translator.Instance.ChangeLang(Translator.Lang.en);
        }
        else{
            Translator.Instance.ChangeLang(Translator.Lang.cs);
        }
        // Saves the language read back after the change, so the stored value matches the one now
        // in use.
        globalUIManager.instance.SaveLang(Translator.Instance.GetCurrentLanguage());
    }
}
