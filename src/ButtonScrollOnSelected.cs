/*
 * Looks up a ScrollOnSelectMenu on its parent at Start and receives UI selection callbacks, with
 * an empty OnSelect body.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonScrollOnSelected : MonoBehaviour, ISelectHandler
{
    ScrollOnSelectMenu menu;
    [HideInInspector]
    public int index;

    void Start()
    {
        menu = transform.parent.GetComponent<ScrollOnSelectMenu>();
    }

    public void OnSelect(BaseEventData eventData)
    {
    }
}
