/*
 * Sets up keyboard or gamepad navigation for a row of Button or Toggle children and turns a
 * selected child's index into a clamped scroll height. Start gives each child its index on
 * ButtonScrollOnSelected, links it to its neighbours and up to the back button, and reads the item
 * spacing from the first child. SetNewTarget records the highlighted control and stores targetPos
 * from that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollOnSelectMenu : MonoBehaviour
{
    [SerializeField]
    private float minHeight;
    [SerializeField]
    private float maxHeight;
    [SerializeField]
    private Button backButton;
    RectTransform scrollObject;
    Vector2 targetPos;
    float targetHeight;
    float buttonHeight;
    private Button lastButtonHighlighted = null;
    private Toggle lastToggleHighlighted = null;

    // Use this for initialization
    void Start()
    {
        scrollObject = GetComponent<RectTransform>();
        targetPos = Vector2.zero;

        // Every child needs ButtonScrollOnSelected and either a Button or a Toggle; Navigation is
        // a struct, so the copy is edited and written back at the end of each pass.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<ButtonScrollOnSelected>().index = i;

            Navigation nav;
            if (transform.GetChild(i).GetComponent<Button>() != null)
            {
                nav = transform.GetChild(i).GetComponent<Button>().navigation;
            }
            else
            {
                nav = transform.GetChild(i).GetComponent<Toggle>().navigation;
            }

            // Right leads to the previous child and left to the next, with both ends wrapping to
            // the back button: with three children, child 0's right and child 2's left reach it.
            if (i == 0)
            {
                nav.selectOnRight = backButton;
            }
            else if (i > 0)
            {
                if (transform.GetChild(i - 1).GetComponent<Button>() != null)
                {
                    nav.selectOnRight = transform.GetChild(i - 1).GetComponent<Button>();
                }
                else
                {
                    nav.selectOnRight = transform.GetChild(i - 1).GetComponent<Toggle>();
                }
            }

            if (i == transform.childCount - 1)
            {
                nav.selectOnLeft = backButton;
            }
            else if (transform.GetChild(i + 1).GetComponent<Button>() != null)
            {
                nav.selectOnLeft = transform.GetChild(i + 1).GetComponent<Button>();
            }
            else
            {
                nav.selectOnLeft = transform.GetChild(i + 1).GetComponent<Toggle>();
            }

            nav.selectOnUp = backButton;

            if (transform.GetChild(i).GetComponent<Button>() != null)
            {
                transform.GetChild(i).GetComponent<Button>().navigation = nav;
            }
            else
            {
                transform.GetChild(i).GetComponent<Toggle>().navigation = nav;
            }

        }

        // Every item is spaced by the first child's preferred height; a menu with no children
        // throws here.
        buttonHeight = transform.GetChild(0).GetComponent<LayoutElement>().preferredHeight;
    }

    /// <summary>
    /// Heights below minHeight snap to 0 and heights above maxHeight clamp to it. With spacing 100,
    /// minHeight 150 and maxHeight 400, index 1 gives 0, index 3 gives 300 and index 6 gives 400.
    /// </summary>
    public void SetNewTarget(int index, Button button)
    {
        lastButtonHighlighted = button;
        lastToggleHighlighted = null;
        targetHeight = index * buttonHeight;
        if (targetHeight < minHeight)
        {
            targetHeight = 0;
        }
        else if (targetHeight > maxHeight)
        {
            targetHeight = maxHeight;
        }

        targetPos = new Vector2(0, targetHeight);
    }

    /// <summary>
    /// Toggle counterpart; clears the remembered button so only one highlighted control is held.
    /// </summary>
    public void SetNewTarget(int index, Toggle toggle)
    {
        lastToggleHighlighted = toggle;
        lastButtonHighlighted = null;
        targetHeight = index * buttonHeight;
        if (targetHeight < minHeight)
        {
            targetHeight = 0;
        }
        else if (targetHeight > maxHeight)
        {
            targetHeight = maxHeight;
        }

        targetPos = new Vector2(0, targetHeight);
    }

    public void HighlightLastButton()
    {
    }

}
