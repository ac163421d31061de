/*
 * Fades the score text and the trajectory prediction dots toward either the dark-zone colour or
 * the default colour. Start collects the SpriteRenderer of each grandchild of _trajContainer and
 * paints it the default colour. ChangeHudColor stops any running fade before it starts a new one,
 * so transitions never overlap. The coroutine eases the colours for about two seconds and then
 * sets them to the target exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudColorManager : MonoBehaviour
{
    [SerializeField] private Transform _trajContainer;
    
    [Header("HUD elements")]
    [SerializeField] private Text _score;
    private float transitionDuration = 2f;

    private List<SpriteRenderer> _predictionDots = new List<SpriteRenderer>();

    private void Start()
    {
        for (int i = 0; i < _trajContainer.childCount; i++)
        {
            foreach (Transform tr in _trajContainer.GetChild(i))
            {
                _predictionDots.Add(tr.GetComponent<SpriteRenderer>());
                tr.GetComponent<SpriteRenderer>().color = GamePlayVariables.Instance.defaultColor;
            }
        }
    }
    
    public void ChangeHudColor(bool isInDarkZone)
    {
        Color colorToChange;
        
        if (isInDarkZone)
        {
            colorToChange = GamePlayVariables.Instance.darkZoneColor;
        }
        else
        {
            colorToChange = GamePlayVariables.Instance.defaultColor;
        }
        
        StopAllCoroutines();
        StartCoroutine(ColorCoroutine(colorToChange));
    }

    private System.Collections.IEnumerator ColorCoroutine(Color color)
    {
        float timer = transitionDuration;
        Color newColor = color;
        while(timer > 0)
        {
            timer -= Time.deltaTime;
            // Each frame this covers only a fraction of the remaining gap, about 2.5% at 60 fps
            // (1/60 × 1.5). The colour approaches the target but never quite reaches it, which is
            // why the final assignment follows the loop.
            _score.color = Color.Lerp(_score.color, color, Time.deltaTime * 1.5f);
            foreach (var dot in _predictionDots)
            {
                // The dot keeps its own alpha, so only the RGB channels change.
                newColor = new Color(color.r ,color.g ,color.b, dot.color.a);
                dot.color = Color.Lerp(dot.color, newColor, Time.deltaTime * 1.5f);
            }
            yield return 0;
        }

        _score.color = color;
        foreach (var dot in _predictionDots)
        {
            newColor = new Color(color.r ,color.g ,color.b, dot.color.a);
            dot.color = newColor;
        }
    }
}
