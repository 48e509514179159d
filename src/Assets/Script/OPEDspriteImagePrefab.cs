/*
 * Animates one UI image from the moment it starts: it slides from the start point to the move
 * point and turns from startTurnZ to endTurnZ over moveTime, fades in over fadeInTime, fades out
 * once eraseTime has passed, and destroys itself after eraseTime plus fadeOutTime, when the
 * fade-out ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class OPEDspriteImagePrefab : MonoBehaviour {
    public float startX;
    public float startY;
    public float moveX;
    public float moveY;
    public float startTurnZ;
    public float endTurnZ;
    public float moveTime;
    public float fadeInTime;
    public float eraseTime;
    public float fadeOutTime;
    Image imageC;
    RectTransform rectC;
    float sTime;

    void Start() {
        sTime = Time.time;
        imageC = GetComponent<Image>();
        rectC = GetComponent<RectTransform>();
        Destroy(gameObject, eraseTime + fadeOutTime);
    }

    void Update() {
        float time = Time.time - sTime;

        //移動と回転
        float moveRate = Mathf.Clamp01(time / moveTime);
        rectC.anchoredPosition = Vector2.Lerp(new Vector2(startX, startY), new Vector2(moveX, moveY), moveRate);
        rectC.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startTurnZ, endTurnZ, moveRate));

        //フェードイン、消える時間を過ぎたらフェードアウト
        Color imageColor = imageC.color;
        if (time < eraseTime) {
            // Mathf.Lerp clamps its rate, so the alpha holds at 1 from fadeInTime until eraseTime;
            // for example fadeInTime 1 gives alpha 0.5 at half a second.
            imageColor.a = Mathf.Lerp(0, 1, time / fadeInTime);
        } else {
            imageColor.a = Mathf.Lerp(1, 0, (time - eraseTime) / fadeOutTime);
        }
        imageC.color = imageColor;
    }
}
