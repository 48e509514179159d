/*
 * Animates a single printed character: it fades in to its colour's alpha while scaling from the
 * fade-in factors to 1. Once eraseTime has passed since charaStartTime, it fades back out and
 * scales to the fade-out factors, then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixWindowTextCharacterPrefab : MonoBehaviour {
    public float charaStartTime;
    public float eraseTime;
    public Color charaColor;
    Text TextC;
    float sTime;
    public float startAlfaColor;
    public float fadeInTime;
    public float fadeOutTime;
    public float fadeInMagnifX;
    public float fadeInMagnifY;
    public float fadeOutMagnifX;
    public float fadeOutMagnifY;

    float fadeInAlfa;
    float fadeOutAlfa;
    float fadeWorkTime;
    float alfaColor;
    bool flag;

    float fadeMagnifX1;
    float fadeMagnifX2;
    float fadeMagnifY1;
    float fadeMagnifY2;

    void Start() {
        sTime = Time.time;
        TextC = GetComponent<Text>();
        Color charaColorSrc = charaColor;
        charaColorSrc.a = 0;        
        TextC.color = charaColorSrc;
        fadeOutAlfa = charaColor.a;
        fadeInAlfa = 0;
        fadeWorkTime = fadeInTime;
        flag = true;
        fadeMagnifX1 = fadeInMagnifX;
        fadeMagnifX2 = 1;
        fadeMagnifY1 = fadeInMagnifY;
        fadeMagnifY2 = 1;
        // The lifetime counts from Start, not from charaStartTime, and is eraseTime plus
        // fadeOutTime.
        Destroy(gameObject, eraseTime + fadeOutTime);
    }

    void Update() {
        // Runs once: swapping the alpha ends turns the fade-in into a fade-out, and the timer
        // restarts from now.
        if ((Time.time - charaStartTime > eraseTime) && flag) {
            flag = false;
            sTime = Time.time;
            fadeWorkTime = fadeOutTime;
            float tmp = fadeInAlfa;
            fadeInAlfa = fadeOutAlfa;
            fadeOutAlfa = tmp;
            fadeMagnifX2 = fadeOutMagnifX;
            fadeMagnifY2 = fadeOutMagnifY;
            fadeMagnifX1 = 1;
            fadeMagnifY1 = 1;
        }

        float time = (Time.time - sTime) / fadeWorkTime;

        // A zero duration would give an infinite or NaN fraction, so it is forced to 1 and the end
        // values apply at once.
        if (time > 1 || fadeWorkTime == 0) {
            time = 1;
        }

        // With fadeOutTime 0, neither alpha nor scale is animated at any stage, so the character
        // shows at its full colour and unscaled.
        if (fadeOutTime != 0) {
            alfaColor = Mathf.Lerp(fadeInAlfa, fadeOutAlfa, time);
            charaColor.a = alfaColor;
        }

        if (fadeOutTime != 0) {
            float lerpX = Mathf.Lerp(fadeMagnifX1, fadeMagnifX2, time);
            float lerpY = Mathf.Lerp(fadeMagnifY1, fadeMagnifY2, time);
            Vector3 localScaleChange = new Vector3(lerpX, lerpY, 1);
            GetComponent<RectTransform>().localScale = localScaleChange;
        }
        TextC.color = charaColor;
    }
}
