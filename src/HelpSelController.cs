/*
 * Runs a paged help screen: a scroll list of pages, one title and one indicator dot per page, and
 * left/right arrow objects. The first drag after the list comes to rest fades out the current
 * title and dot and plays the page sound. When the scroll stops, the dot and title for the landed
 * page are shown and tempHelpIndex is synced to it. The arrow handlers step tempHelpIndex between
 * 0 and 3 and scroll to it, and checkHelpArrows hides whichever arrow points past an end. Start
 * must run first, because it finds the arrow objects that checkHelpArrows toggles.
 */
using UnityEngine;

public class HelpSelController : MonoBehaviour 
{
    public UIScrollList HelpScrollList;
    public float HelpFadeTime = 0.5f;
    public SpriteText[] HelpTitle;
    public PackedSprite[] HelpDots;
    GameObject pageeffect;

    int tempHelpIndex;
    /// <summary>
    /// True while the list is at rest, so the drag handler acts only on the first drag event of a
    /// swipe; ScrollStopedDelegate sets it back to true.
    /// </summary>
    private bool scrollstoped =true;

    public static GameObject leftH;
    public static GameObject rightH;

    void ScrollStopedDelegate(IUIObject obj)
    {
        UIScrollList scroll = (UIScrollList)obj;
   
        for (int i = 0; i < HelpDots.Length; i++)
        {
            if (i != scroll.Page)
            {
                HelpDots[i].gameObject.FadeTo(0f, HelpFadeTime, 0f);
            }
            else
            {
                HelpDots[i].gameObject.FadeTo(1f, HelpFadeTime, 0f);
            }
        }

        HelpTitle[HelpScrollList.Page].gameObject.PlayAllEvents(true);
        scrollstoped = true;

        // Keeps the arrow handlers in step with swiping, so an arrow press moves one page from
        // where the user swiped to, not from the last arrow position.
        tempHelpIndex = scroll.Page;
        checkHelpArrows();
    }


    private void HelpScrollDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && scrollstoped)
        {
            iTween.Stop(HelpTitle[HelpScrollList.Page].gameObject);
            HelpTitle[HelpScrollList.Page].gameObject.FadeTo(0f, HelpFadeTime, 0f);
            
            if(pageeffect!= null && pageeffect.audio != null)
            {
                pageeffect.audio.Play();
            }
            // A 0.01 s fade hides the old dot almost at once, while the title fades over
            // HelpFadeTime.
            HelpDots[HelpScrollList.Page].gameObject.FadeTo(0f, 0.01f, 0);
            scrollstoped = false;
        }
    }
    
    void Start() 
    {
        
        leftH = GameObject.Find("LeftH");
        rightH = GameObject.Find("RightH");

        // The screen opens on page 0, so the left arrow starts hidden.
        leftH.active = false;

        HelpScrollList.SetInputDelegate(HelpScrollDelegate);
        HelpScrollList.SetScrollStopedDelegate(ScrollStopedDelegate);

        // Both loops start at 1, so only title 0 and dot 0 stay visible, matching the first page.
        for (int i = 1; i < HelpTitle.Length;i++)
        {
            HelpTitle[i].gameObject.FadeTo(0f, 0.01f, 0);
	    }
        HelpTitle[0].gameObject.PlayAllEvents(true);

        for (int i = 1; i < HelpDots.Length; i++)
        {
            HelpDots[i].gameObject.FadeTo(0f, 0.01f, 0);
        }

        pageeffect = GameObject.Find("/Sound/PageEffect");
    }

    // Update is called once per frame
    void Update()
    {
        // Rechecked every frame, so scrolling stays locked for as long as
        // MainMenuController.isReadyQuit is set.
        if (MainMenuController.isReadyQuit)
        {
            HelpScrollList.controlIsEnabled = false;
        }
        else
        {
            HelpScrollList.controlIsEnabled = true;
        }
    }

    void OnSelectLeftH()
    {
        iTween.Stop(HelpTitle[tempHelpIndex].gameObject);
        HelpTitle[tempHelpIndex].gameObject.FadeTo(0f, HelpFadeTime, 0f);
        // Clamped at 0: on the first page the title still fades and then replays without moving.
        if (tempHelpIndex > 0)
		    {
                tempHelpIndex--;
            }
        
        HelpScrollList.ScrollToPage(tempHelpIndex);
        
        for (int i = 0; i < HelpDots.Length; i++)
        {
            if (i != tempHelpIndex)
            {
                HelpDots[i].gameObject.FadeTo(0f, HelpFadeTime, 0f);
            }
            else
            {
                HelpDots[i].gameObject.FadeTo(1f, HelpFadeTime, 0f);
            }
        }

        HelpTitle[tempHelpIndex].gameObject.PlayAllEvents(true);
        checkHelpArrows();
    }

    void OnSelectRightH()
    {
        
        iTween.Stop(HelpTitle[tempHelpIndex].gameObject);
        HelpTitle[tempHelpIndex].gameObject.FadeTo(0f, HelpFadeTime, 0f);
        // The upper limit of 3 matches checkHelpArrows, so a press on page 3 stays on page 3.
        if (tempHelpIndex < 3)
        {
            tempHelpIndex++;
        }
        HelpScrollList.ScrollToPage(tempHelpIndex);

        for (int i = 0; i < HelpDots.Length; i++)
        {
            if (i != tempHelpIndex)
            {
                HelpDots[i].gameObject.FadeTo(0f, HelpFadeTime, 0f);
            }
            else
            {
                HelpDots[i].gameObject.FadeTo(1f, HelpFadeTime, 0f);
            }
        }

        HelpTitle[tempHelpIndex].gameObject.PlayAllEvents(true);
        checkHelpArrows();
    }

    private void checkHelpArrows()
    {
        // Any index outside 0..3 matches no branch and leaves both arrows as they were.
        if (tempHelpIndex == 0)
        {
            leftH.active = false;
            rightH.active = true;

        }
        else if (tempHelpIndex > 0 && tempHelpIndex < 3)
        {
            leftH.active = true;
            rightH.active = true;
        }
        else if (tempHelpIndex == 3)
        {
            leftH.active = true;
            rightH.active = false;
        }
    }

}
