/*
 * Shows one text bubble sized to its text and plays its fade and scale tweens. When asked to hide,
 * it waits 0.4 s of real time, then deactivates itself and runs the callback that was given at
 * show time.
 */
using UnityEngine;

public class MessagePopup : MonoBehaviour {

    // Inspector variables
    public UISprite textBox;
    public Transform textBoxTransform;
    public UILabel textLabel;
    public TweenAlpha alphaTween;
    public TweenAlpha alphaTween2;
    public TweenScale scaleTween;
    
    public int messageBoxMinWidth = 106;
    public float widthPerSize = -0.5f;
    public float textMargin = 24.0f;
    public Vector3 centerPosition = Vector3.zero;
    
    protected System.Action m_okAction = null;
    
    [SerializeField]
    private bool isHide = false;
    
    [SerializeField]
    private float hideTimer = 0.0f;
    
    

    public void ShowMessagePopup(string text, System.Action okAction)
    {
        gameObject.SetActive(true);
        
        textLabel.text = text;
        
        // Width is the printed text width plus the margin, never below messageBoxMinWidth. For
        // example, 200 + 24 = 224 against a minimum of 106 gives 224. With widthPerSize -0.5, the
        // box then moves by -59 on x.
        float width = Mathf.Max(textLabel.printedSize.x + textMargin, messageBoxMinWidth);
        textBox.width = Mathf.RoundToInt(width);
        
        Vector3 pos = centerPosition;
        pos.x += widthPerSize * (width - messageBoxMinWidth);
        textBoxTransform.localPosition = pos;
        
        m_okAction = okAction;
        
        alphaTween.ResetToBeginning();
        alphaTween2.ResetToBeginning();
        scaleTween.ResetToBeginning();
        
        alphaTween.PlayForward();
        alphaTween2.PlayForward();
        scaleTween.PlayForward();
        
        // Clearing the hide flag here means that showing the popup again cancels any pending hide.
        isHide = false;
        hideTimer = 0.0f;
    }
    
    public void HideUI()
    {
        isHide = true;
    }
    
    void Update()
    {
        if (isHide)
        {
            hideTimer += RealTime.deltaTime;
            if (hideTimer > 0.4f)
            {
                // The object is deactivated before the callback runs, so the callback can show
                // this same popup again.
                isHide = false;
                gameObject.SetActive(false);
                
                if (m_okAction != null)
                    m_okAction();
            }
        }
    }

}
