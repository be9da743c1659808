/*
 * Draws a circular touch prompt at a world position. ShowPrompt plays a highlight animation's
 * scale and alpha curves, and OnHoverExitPrompt fades and shrinks the circle from its current
 * look. Each call stops any running animation first, so a new prompt takes over at once.
 */
using UnityEngine;
using System.Collections;

public class TouchPromptCircle : MonoBehaviour
{
    private Vector3 startScale;
    private SpriteRenderer spriteRenderer;

    public float onHoverExitFadeTime = 0.5f;

    private void Awake()
    {
        // The base scale is two thirds of the authored scale, and the scale curves multiply this
        // value.
        startScale = transform.localScale / 1.5f;
        spriteRenderer = GetComponent<SpriteRenderer>();

        spriteRenderer.enabled = false;
    }

    public void ShowPrompt(Vector2 worldPos, HighlightManager.HighlightAnimation highlightAnimation)
    {
        StopAllCoroutines();
        StartCoroutine(Animate(worldPos, highlightAnimation));
    }
    
    public void OnHoverExitPrompt(Vector2 worldPos)
    {
        StopAllCoroutines();
        StartCoroutine(AnimateOnHoverExit(worldPos));
    }

    private IEnumerator Animate(Vector2 worldpos, HighlightManager.HighlightAnimation highlightAnimation)
    {
        spriteRenderer.enabled = true;
        transform.SetPosition2D(worldpos);
        float t = 0;
        // Runs for the length of the alpha curve; the scale curve is sampled over that same time.
        while(t < highlightAnimation.alphaCurve.lastTime())
        {
            t += Time.deltaTime;

            transform.localScale = startScale * highlightAnimation.scaleCurve.Evaluate(t);
            spriteRenderer.color = new Color(1, 1, 1, highlightAnimation.alphaCurve.Evaluate(t));
            yield return 0;
        }
        
        // The circle stays visible if the alpha curve ends above zero.
        if(highlightAnimation.alphaCurve.Evaluate(highlightAnimation.alphaCurve.lastTime()) <= 0)
        {
            spriteRenderer.enabled = false;
        }
    }
    private IEnumerator AnimateOnHoverExit(Vector2 worldpos)
    {
        spriteRenderer.enabled = true;
        transform.SetPosition2D(worldpos);
        
        float t = 0;
        Color color = spriteRenderer.color;
        Vector3 scale = transform.localScale;
        Vector3 endScale = startScale;

        // t counts seconds, so the fade lasts about one second; Lerp clamps the overshoot on the
        // final frame.
        while(t < 1f)
        {
            t += Time.deltaTime;

            transform.localScale = Vector3.Lerp(scale, endScale, t);
            spriteRenderer.color = Color.Lerp(color, new Color(1f, 1f, 1f, 0f), t);
            yield return 0;
        }
        
        spriteRenderer.enabled = false;
    }
}
