/*
 * When the UI event system selects this object, it tells the CharacterSelectable on it or a
 * parent, which is looked up once in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoneButtonSelect : MonoBehaviour, ISelectHandler
{
    private CharacterSelectable _characterSelectable;

    private void Start ()
    {
        _characterSelectable = GetComponentInParent<CharacterSelectable>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        _characterSelectable.SetNewSelection();
    }
}
