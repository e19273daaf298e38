/*
 * Draws a full-screen black overlay whose opacity is set directly or driven by a fade coroutine.
 * Each fade and each Set first stops the coroutines running on this component, so a new call
 * replaces a fade in progress. OnGUI tints the white texture with that opacity on every GUI pass.
 */
using UnityEngine;
using System.Collections;

public class FadeManager : SingletonScript<FadeManager>
{
    public Texture2D whiteTexture;

    float blackOverlay;

    public float BlackOverlay
    {
        get { return blackOverlay; }
    }

    public void Set(float v)
    {
        blackOverlay = v;
        // Stops a running fade so that it cannot overwrite the value just set.
        StopAllCoroutines();
    }

    // So you can know when then coroutine finishes?  Right.
    public Coroutine FadeFromBlack(float length = 1f)
    {
        StopAllCoroutines();
        return StartCoroutine(FadeFromBlackHelper(length));
    }

    IEnumerator FadeFromBlackHelper(float length)
    {
        float timer = 0;

        while (timer < length)
        {
            blackOverlay = Mathf.Lerp(1, 0, timer / length);
            timer += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact end value, because the last loop step stops short of it; with a
        // length of 0 the loop is skipped and the overlay jumps straight to 0.
        blackOverlay = 0;
    }

    public Coroutine FadeToBlack(float length = 1f)
    {
        StopAllCoroutines();
        return StartCoroutine(FadeToBlackHelper(length));
    }

    IEnumerator FadeToBlackHelper(float length)
    {
        float timer = 0;

        while (timer < length)
        {
            blackOverlay = Mathf.Lerp(0, 1, timer / length);
            timer += Time.deltaTime;
            yield return null;
        }

        blackOverlay = 1;
    }

    void OnGUI()
    {
        if (blackOverlay > .01f)
        {
            GUI.matrix = Matrix4x4.identity;
            GUI.color = new Color(0, 0, 0, blackOverlay);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture);
        }
    }
}
