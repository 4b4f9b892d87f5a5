/*
 * A modal dialog window configured through a Params object carried in a ParamsSignal. SetParams
 * parses the params, hooks each of the four optional buttons to its click handler and overrides
 * the body and button labels where texts are given. Each click runs the matching Action callback,
 * then the On callback, then hides the window if IsAutoClose is set. Clicks on TextMeshPro links
 * in the body text report the link ID and link text through OnTextUrlClick, and OnCloseWidow fires
 * when the object is destroyed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class ModalWindow : AbstractWindow, IPointerClickHandler
{
    /// <summary>
    /// Every callback defaults to an empty delegate, so callers set only the ones they need;
    /// IsAutoClose defaults to true.
    /// </summary>
    public class Params 
    {
        public string Text;
        public System.Action OnYes = delegate {};
        public System.Action OnNo = delegate {};
        public System.Action OnCancel = delegate {};
        public System.Action OnClose = delegate {};
        public string TextYes;
        public string TextNo;
        public string TextCancel;
        public string TextClose;
        public System.Action ActionYes = delegate {};
        public System.Action ActionNo = delegate {};
        public System.Action ActionCancel = delegate {};
        public System.Action ActionClose = delegate {};
        public bool IsAutoClose = true;
        public System.Action OnCloseWidow = delegate {};
        public System.Action<string,string> OnTextUrlClick = delegate {};
    }
    public Button yesBtn;
    public Button noBtn;
    public Button cancelBtn;
    public Button closeBtn;
    public TextMeshProUGUI text;
    public Params @params;
    public override void SetParams(ParamsSignal siganl)
    {
        @params = ParamsSignal.Parse<Params>(siganl);

        // The null-conditional calls let a prefab leave any of the buttons unassigned.
        yesBtn?.onClick.AddListener(ClickYes);
        noBtn?.onClick.AddListener(ClickNo);
        cancelBtn?.onClick.AddListener(ClickCancel);
        closeBtn?.onClick.AddListener(ClickClose);
        // An empty or null text leaves whatever text the prefab already shows.
        if(!string.IsNullOrEmpty(@params.Text))
            text.text = @params.Text;
        if(yesBtn != null && !string.IsNullOrEmpty(@params.TextYes)) {
            // The label is the first TextMeshProUGUI found on the button itself or its children.
            var textYes = yesBtn.GetComponentInChildren<TextMeshProUGUI>();
            if(textYes != null) 
                textYes.text = @params.TextYes;
        }
        if(noBtn != null && !string.IsNullOrEmpty(@params.TextNo)) {
            var textNo = noBtn.GetComponentInChildren<TextMeshProUGUI>();
            if(textNo != null) 
                textNo.text = @params.TextNo;
        }
        if(cancelBtn != null && !string.IsNullOrEmpty(@params.TextCancel)) {
            var textCancel = cancelBtn.GetComponentInChildren<TextMeshProUGUI>();
            if(textCancel != null) 
                textCancel.text = @params.TextCancel;
        }
        if(closeBtn != null && !string.IsNullOrEmpty(@params.TextClose)) {
            var textClose = closeBtn.GetComponentInChildren<TextMeshProUGUI>();
            if(textClose != null) 
                textClose.text = @params.TextClose;
        }
    }

    private void ClickYes()
    {
        // ActionYes runs before OnYes, and the window hides only after both.
        @params?.ActionYes?.Invoke();
        @params?.OnYes?.Invoke();
        AutoClose();
    }

    private void ClickNo()
    {
        @params?.ActionNo?.Invoke();
        @params?.OnNo?.Invoke();
        AutoClose();
    }

    private void ClickCancel()
    {
        @params?.ActionCancel?.Invoke();
        @params?.OnCancel?.Invoke();
        AutoClose();
    }

    private void ClickClose()
    {
        @params?.ActionClose?.Invoke();
        @params?.OnClose?.Invoke();
        AutoClose();
    }

    private void AutoClose()
    {
        // With IsAutoClose false the window stays open after any button click.
        if(@params.IsAutoClose)
        {
            Hide();
        }
    }

    private void OnDestroy() {
        @params?.OnCloseWidow?.Invoke();
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // Hit-testing uses the current mouse position and the main camera rather than the event's
        // pointer position, and returns -1 when no link is under the pointer.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, Camera.main);
        
        if (linkIndex != -1) 
        { // was a link clicked?
            TMP_LinkInfo linkInfo = text.textInfo.linkInfo[linkIndex];
            @params?.OnTextUrlClick(linkInfo.GetLinkID(), linkInfo.GetLinkText());
        }
    }
}
