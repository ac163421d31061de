/*
 * Keeps a fixed set of historicLength ShotDetail rows under a vertical layout and shows the newest
 * entry at the top. UpdateHistoric moves the last child to first and refills it, so the oldest row
 * is reused. It also raises the container by one spacing, and Update lerps it back to zero, which
 * makes the list slide. Every row's timer is restarted, so all rows stay visible for two seconds
 * after the latest entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShotHistoric : MonoBehaviour
{
    public GameObject shotDetailPrefab;
    public Transform containerTransform;
    RectTransform containerRect;
    float spacing;

    public int historicLength = 4;
    public float damp = 5;

    public UnityEvent OnHeadShotEvent = new UnityEvent();

    void Start()
    {
        containerRect = containerTransform.GetComponent<RectTransform>();
        spacing = containerTransform.GetComponent<VerticalLayoutGroup>().spacing;
        // Rows are created once, and every child of the container must carry a ShotDetail because
        // updates walk all children.
        for (int i = 0; i < historicLength; i++)
        {
            GameObject newDetail = Instantiate(shotDetailPrefab);
            newDetail.transform.SetParent(containerTransform);
            newDetail.transform.localScale = Vector3.one;
        }
    }

    public void UpdateHistoric(string label, bool isHeadshot, int feedbackLevel, bool darkZone,bool objectiveDone)
    {
        containerRect.anchoredPosition += new Vector2(0, spacing);
        containerTransform.GetChild(containerTransform.childCount - 1).SetAsFirstSibling();
        containerTransform.GetChild(0).GetComponent<ShotDetail>().UpdateDetail(label, isHeadshot, feedbackLevel, darkZone, objectiveDone);

        // Raised after the row is filled so listeners can react to headshots.
        if (isHeadshot)
            OnHeadShotEvent.Invoke();

        for (int i = 0; i < containerTransform.childCount; i++)
        {
            containerTransform.GetChild(i).GetComponent<ShotDetail>().UpdateTimer();
        }
    }

    public void RemoveAllHistoric()
    {
        for (int i = 0; i < containerTransform.childCount; i++)
        {
            containerTransform.GetChild(i).GetComponent<ShotDetail>().HideDetail();
        }
    }

    void Update()
    {
        containerRect.anchoredPosition = Vector2.Lerp(containerRect.anchoredPosition, Vector2.zero, Time.deltaTime * damp);
    }
}
