/*
 * Creates modal popups from prefabs, animates them in and out, and keeps every open popup in a
 * shared static stack that sets their draw order. A Show helper calls CreateUI, fills in the texts
 * and callbacks through SetPopupInfo, then pushes the popup onto the stack. Update grows the box,
 * fades in the backdrop and may count down an auto-close. It then plays the shrink, after which
 * _hideUI removes the popup from the stack and destroys it. OK and cancel each run their callback
 * once and then start the closing animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupUI : MonoBehaviour
{

    /// <summary>
    /// Every name except OutOfIndex is also the prefab name under UI/Popup that CreateUI loads.
    /// OutOfIndex is the type a popup holds until SetPopupInfo runs.
    /// </summary>
    public enum PopupType
    {
        YesNoPopup = 0,
        TimeMachinePopup,
        SuccessPopup,
        FailPopup,
        TutorialPopup,
        InfoPopup,
        OutOfIndex,
    }
    
    // Inspector variables
    public UIPanel popupPanel;
    public UIPanel frontPanel;

    public UITexture backGround;
    public Transform boxArea;
    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel descCenterLabel;
    public SkeletonAnimation spineAnimation;

    //2015.09.07 add coin popup
    public UISprite imgIcon;
    public UILabel imgLabel;
    public AlignTools imgAlign;
    public UILabel countLabel;
    
    /// <summary>
    /// Stored by SetPopupInfo and cleared after running, so each callback fires at most once.
    /// </summary>
    protected System.Action m_okAction = null;
    protected System.Action m_cancelAction = null;


    protected bool m_showAnim = false;

    public float m_showAnimTime = 0.3f;
    protected float m_showAnimTimer = 0.0f;

    protected bool m_hideAnim = false;

    public float m_hideAnimTime = 0.3f;
    protected float m_hideAnimTimer = 0.0f;

    /// <summary>
    /// When set, the popup cancels itself 10 seconds after its opening animation ends.
    /// </summary>
    protected bool mAutoHide = false;
    protected float mAutoHideTimer = 0.0f;

    // 팝업창을 띄우고 새로 Update Count를 추적하는 한계점이 발생하여 실행 시킴
    private bool btnClick = false;

    /// <summary>
    /// Open popups in the order they were shown, so the last one is topmost. Its count sets the
    /// draw order of the next popup, and HidePopup, RefreshAll and _hideUI all work through it.
    /// </summary>
    protected static List<PopupUI> s_popupStack = new List<PopupUI>();
    public static List<PopupUI> popupStack { get { return s_popupStack; } }
    
    protected int defaultDrawOrder = 200;
    
    protected PopupType m_popupType = PopupType.OutOfIndex;

    /// <summary>
    /// Returns null if the prefab cannot be loaded, in which case the Show helpers do nothing. The
    /// component is looked up as PopupUI, so a prefab may carry a subclass.
    /// </summary>
    public static PopupUI CreateUI(PopupType popupType, Transform parent, Vector3 localPosition)
    {
        GameObject prefab = ResourcesManager.LoadAsset<GameObject>(string.Format("UI/Popup/{0}", popupType.ToString()));
        if (prefab != null)
        {
            GameObject popup = Instantiate(prefab) as GameObject;
            popup.transform.parent = parent;
            popup.transform.localPosition = localPosition;
            popup.transform.localScale = Vector3.one;
            
            PopupUI popupUI = popup.GetComponent<PopupUI>();
            // Each open popup lifts the next one by 10. With two open, depth and sorting order are
            // 220, the front panel gets 224 and the Spine renderer 223.
            popupUI.popupPanel.depth = popupUI.defaultDrawOrder + 10 * popupStack.Count;
            popupUI.popupPanel.sortingOrder = popupUI.defaultDrawOrder + 10 * popupStack.Count;
            if (popupUI.frontPanel != null)
            {
                popupUI.frontPanel.sortingOrder = popupUI.defaultDrawOrder + 4 + 10 * popupStack.Count;
            }
            if (popupUI.spineAnimation != null)
            {
                popupUI.spineAnimation.renderer.sortingOrder = popupUI.popupPanel.sortingOrder + 3;

            }

            
            // This also clears mAutoHide, so callers must set it only after CreateUI returns.
            popupUI.InitShowAndHideAnim();
            
            return popupUI;
        }
        return null;
    }
    
    /// <summary>
    /// Resets every animation flag and timer, and collapses the box to zero scale with a clear
    /// backdrop, which is where the opening animation starts.
    /// </summary>
    public void InitShowAndHideAnim()
    {
        m_showAnim = true;
        m_hideAnim = false;
        mAutoHide = false;
        btnClick = false;
        m_showAnimTimer = 0.0f;
        m_hideAnimTimer = 0.0f;
        mAutoHideTimer = 0.0f;
        
        backGround.alpha = 0.0f;
        boxArea.localScale = Vector3.zero;
    }

    public static void ShowYesNoPopup(string title, string desc, System.Action okAction, System.Action cancelAction, Transform parent)
    {
        PopupUI popup = CreateUI(PopupType.YesNoPopup, parent, Vector3.zero);
        if (popup != null)
        {
            string iconSpriteName = string.Empty;

            popup.SetPopupInfo(PopupType.YesNoPopup, title, desc, iconSpriteName, string.Empty, okAction, cancelAction);

            // The popup is pushed only after CreateUI has read the stack size, so its own draw
            // order counts just the popups beneath it.
            if (!s_popupStack.Contains(popup))
            {
                s_popupStack.Add(popup);
            }
        }
    }

    public static void ShowInfoPopup(string title, string desc, System.Action okAction, System.Action cancelAction, Transform parent)
    {
        PopupUI popup = CreateUI(PopupType.InfoPopup, parent, Vector3.zero);
        if (popup != null)
        {
            string iconSpriteName = string.Empty;

            popup.SetPopupInfo(PopupType.InfoPopup, title, desc, iconSpriteName, string.Empty, okAction, cancelAction);

            if (!s_popupStack.Contains(popup))
            {
                s_popupStack.Add(popup);
            }
        }
    }

    public static void ShowSuccessPopup(string title, string desc, System.Action okAction, System.Action cancelAction, Transform parent)
    {
        PopupUI popup = CreateUI(PopupType.SuccessPopup, parent, Vector3.zero);
        Debug.Log("ShowSuccessPopup");
        if (popup != null)
        {
            string iconSpriteName = string.Empty;
            // Set here, after CreateUI, because InitShowAndHideAnim inside it resets the flag.
            popup.mAutoHide = true;
            popup.SetPopupInfo(PopupType.SuccessPopup, title, desc, iconSpriteName, string.Empty, okAction, cancelAction);

            if (!s_popupStack.Contains(popup))
            {
                s_popupStack.Add(popup);
            }
        }
    }

    public static void ShowFailPopup(string title, string desc, System.Action okAction, System.Action cancelAction, Transform parent)
    {
        PopupUI popup = CreateUI(PopupType.FailPopup, parent, Vector3.zero);
        if (popup != null)
        {
             string iconSpriteName = string.Empty;
            popup.mAutoHide = true;
            popup.SetPopupInfo(PopupType.FailPopup, title, desc, iconSpriteName, string.Empty, okAction, cancelAction);

            if (!s_popupStack.Contains(popup))
            {
                s_popupStack.Add(popup);
            }


        }
    }

    public static void ShowTimeMachinePopup(System.Action okAction, System.Action cancelAction, Transform parent)
    {
        PopupUI popup = CreateUI(PopupType.TimeMachinePopup, parent, Vector3.zero);
        if (popup != null)
        {
            popup.SetPopupInfo(PopupType.TimeMachinePopup, string.Empty, string.Empty, string.Empty, string.Empty, okAction, cancelAction);
            if (!s_popupStack.Contains(popup))
            {
                s_popupStack.Add(popup);
            }

        }
    }

    public static void ShowTutorialPopup(Transform parent)
    {
        PopupUI popup = CreateUI(PopupType.TutorialPopup, parent, Vector3.zero);
        if (popup != null)
        {
            popup.SetPopupInfo(PopupType.TutorialPopup, string.Empty, string.Empty, string.Empty, string.Empty, null, null);
            if (!s_popupStack.Contains(popup))
            {
                s_popupStack.Add(popup);
            }
        }
    }

    /// <summary>
    /// Closes the topmost popup as if cancel were pressed, so its cancel callback runs.
    /// </summary>
    public static void HidePopup()
    {
        if (s_popupStack.Count > 0)
        {
            s_popupStack[s_popupStack.Count - 1].OnClickCancel();
        }
    }


    /// <summary>
    /// Whether an icon sprite name is given decides the layout. With one, the icon group is shown
    /// and aligned, and the text goes to descLabel, or to descCenterLabel if descLabel is missing.
    /// Without one, the icon group is hidden and descCenterLabel is preferred. The label used is
    /// activated and the other is hidden. The countdown label is always hidden.
    /// </summary>
    public virtual void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", System.Action okAction = null, System.Action cancelAction = null)
    {

        m_popupType = popupType;

        if (titleLabel != null)
        {
            titleLabel.text = titleText;
        }
        //2015.09.07 자동 취소 라벨을 지운다.
        if (countLabel != null)
        {
            countLabel.gameObject.SetActive(false);
        }
        if (iconSpriteName != string.Empty)
        {
            if (imgAlign != null)
            {
                imgAlign.gameObject.SetActive(true);
            }

            if (imgIcon != null)
            {
                

                imgIcon.spriteName = iconSpriteName;
                imgIcon.MakePixelPerfect();
                
            }

            if (imgLabel != null)
            {
                imgLabel.text = IconText;
            }
            if (imgAlign != null)
            {
                imgAlign.SetAlign();
            }

            // 2015.09.05 구매 버튼시 영어 설명 팝업 버그 수정 ( 한글 상태에서 ) 
            // 2015.09.05 구매 버튼시 한글 설명 팝업 버그 수정 ( 영어 상태에서 )
            if (descLabel != null)
            {
                descLabel.gameObject.SetActive(true);
                descLabel.text = descText;
                if (descCenterLabel != null)
                {
                    descCenterLabel.gameObject.SetActive(false);
                }
            }
            else if (descCenterLabel != null)
            {
                descCenterLabel.gameObject.SetActive(true);
                descCenterLabel.text = descText;
            }
        }
        else
        {
            if (imgAlign != null)
            {
                imgAlign.gameObject.SetActive(false);
            }

            if (descCenterLabel != null)
            {
                descCenterLabel.gameObject.SetActive(true);
                descCenterLabel.text = descText;
                if (descLabel != null)
                {
                    descLabel.gameObject.SetActive(false);
                }
            }
            else if (descLabel != null)
            {
                descLabel.gameObject.SetActive(true);
                descLabel.text = descText;
            }
        }
       

        // The success popup plays its Spine start animation once and then queues loop to repeat
        // after it.
        if (popupType == PopupType.SuccessPopup && spineAnimation != null)
        {
            spineAnimation.state.SetAnimation(0, "start", false);
            spineAnimation.state.AddAnimation(0, "loop", true, 0.0f);
        }



        m_okAction = okAction;
        m_cancelAction = cancelAction;
    }
    
    protected virtual void Refresh()
    {
        
    }
    

    /// <summary>
    /// The base Refresh does nothing, so only subclasses that override it react.
    /// </summary>
    public static void RefreshAll()
    {
        for (int i=0; i<s_popupStack.Count; i++)
        {
            s_popupStack[i].Refresh();
        }
    }
    
    public virtual void OnClickOK()
    {
        // Clicks during the closing animation are ignored, so the callback cannot run twice.
        if (m_hideAnim)
            return;
        //2015.09.07 버튼 누르면 자동 취소 라벨을 지운다.
        if (countLabel != null)
        {
            countLabel.gameObject.SetActive(false);
        }
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        if (m_okAction != null)
        {
            // The callback runs before the closing animation starts.
            m_okAction();
            m_okAction = null;
        }
        btnClick = true;
        HideUI();
    }
    
    public virtual void OnClickCancel()
    {
        if (m_hideAnim)
            return;

        //2015.09.07 버튼 누르면 자동 취소 라벨을 지운다.
        if (countLabel != null)
        {
            countLabel.gameObject.SetActive(false);
        }
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.main_btn.ToString());
        if (m_cancelAction != null)
        {
            m_cancelAction();
            m_cancelAction = null;
        }
        btnClick = true;
        HideUI();
    }
    
    /// <summary>
    /// The first call starts the closing animation; a call made while it is already running removes
    /// the popup at once.
    /// </summary>
    public virtual void HideUI()
    {
        m_showAnim = false;

        if (!m_hideAnim)
        { 
            m_hideAnim = true;
        }
        else
        {
            _hideUI();
        }
    }
   
    void Update()
    {
        _Update();
    }
    
    protected virtual void _Update()
    {
        // Show and hide use RealTime.deltaTime, which the auto-close branch below also falls back
        // on when Time.timeScale is 0.
        if (m_showAnim)
        {
            m_showAnimTimer += RealTime.deltaTime;

            float fRate = m_showAnimTimer / m_showAnimTime;
            fRate = (fRate <= 1.0f) ? fRate : 1.0f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(fRate, EasingType.Cubic);
            backGround.alpha = 0.7f * fRate;

            // With auto-close, m_showAnim stays true after the box is fully shown, so this branch
            // keeps advancing the close timer on every frame.
            if (m_showAnimTimer >= m_showAnimTime)
            {
                if (mAutoHide)
                {
                    //게임중일 때는 deltatime으로 계산, 메뉴에서는 realtime으로 삽입
                    if (Time.timeScale != 0f)
                    {
                        // Game time is used while the game runs. When Time.timeScale is 0,
                        // Time.deltaTime would add nothing, so RealTime is used instead.
                        mAutoHideTimer += Time.deltaTime;
                    }
                    else
                    {
                        mAutoHideTimer += RealTime.deltaTime;
                    }
                    //2015.09.07 5초동안 자동 취소 라벨이 나타난다. -> 5초동안 라벨이 없다.
                    if (mAutoHideTimer >= 5.0f && countLabel != null)
                    {
                        if (!countLabel.gameObject.activeSelf)
                        {
                            countLabel.gameObject.SetActive(true);
                        }
                        // From 5 s on, the label shows the rounded seconds left; for example, at
                        // 6.3 s it reads RoundToInt(3.7) = 4.
                        countLabel.text = string.Format("{0}", Mathf.RoundToInt(10.0f - mAutoHideTimer));
                    }
                    //2015.09.07 자동 취소 기간 10초
                    if (mAutoHideTimer >= 10.0f)
                    {
                        // update count 팝업창 실행시키는 한계점으로 인해서 추가 - 15.06.24

                        m_showAnim = false;
                        // At 10 s the popup cancels itself, which runs its cancel callback and
                        // starts the closing animation.
                        OnClickCancel();
                    }

                }

                else
                {
                    m_showAnim = false;
                }
            }
        }
        else if (m_hideAnim)
        {
            m_hideAnimTimer += RealTime.deltaTime;

            float fRate = m_hideAnimTimer / m_hideAnimTime;
            fRate = (fRate <= 1.0f) ? fRate : 1.0f;

            boxArea.localScale = Vector3.one * Easing.EaseInOut(1.0f - fRate, EasingType.Cubic);
            backGround.alpha = 0.7f * (1.0f - fRate);

            // With the default 0.3 s this is reached after 0.24 s. The popup is destroyed at that
            // point, without the last fifth of the shrink.
            if (fRate >= 0.8f)
            {
                _hideUI();
            }
        }
    }

    /// <summary>
    /// Removes the popup from the stack before destroying it, so later popups get their draw order
    /// from the right count and HidePopup does not reach this one. Afterwards it releases assets
    /// that are no longer referenced and runs a garbage collection.
    /// </summary>
    public virtual void _hideUI()
    {
        if (s_popupStack.Contains(this))
        {
            s_popupStack.Remove(this);
        }

        m_showAnim = false;
        m_hideAnim = false;

        Debug.Log("_hideUI Popup : " + gameObject.name);

        DestroyImmediate(gameObject);
        
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
