/*
 * Gives a UI element press feedback and forwards pointer events. Start caches the Image on a child
 * named Animation and the current scale. Enter and down switch that Image to PressSprite and
 * PressColor, and to 90% scale when ScaleWhenPress is set. Exit and up restore the normal sprite,
 * colour and scale. Each handler then invokes its matching UnityEvent, and click only invokes
 * OnClickEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class ButtonControl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler

{
    public bool isShowEvents = true;
    public UnityEngine.Events.UnityEvent OnEnterEvent;
    public UnityEngine.Events.UnityEvent OnExitEvent;
    public UnityEngine.Events.UnityEvent OnClickEvent;
    public UnityEngine.Events.UnityEvent OnPointerUpEvent;
    public UnityEngine.Events.UnityEvent OnPointerDownEvent;

    public bool isShowSprites = true;
    [SerializeField]
    public UnityEngine.UI.Image Background;
    [SerializeField]
    public UnityEngine.UI.Image Button;
    [SerializeField]
    public Sprite NormalSprite;
    [SerializeField]
    public Sprite PressSprite;
    [SerializeField]
    public Color NormalColor;
    [SerializeField]
    public Color PressColor;
    [SerializeField]
    public bool ScaleWhenPress = false;

    private Vector3 _normalScale;
    private Vector3 _pressScale;
    private UnityEngine.UI.Image _render;

    private void Start()
    {
        // A direct child named Animation with an Image must exist before Start, because every
        // pointer handler writes to _render.
        _render = this.transform.Find("Animation").GetComponent<UnityEngine.UI.Image>();
        _render.sprite = NormalSprite;
        _render.color = NormalColor;
        _normalScale = this.transform.localScale;
        // The pressed scale comes from the scale at Start; for example, (1,1,1) gives
        // (0.9,0.9,0.9). Scale changes made after Start are not picked up.
        _pressScale = _normalScale * 0.9f;

    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (ScaleWhenPress)
        {
            this.transform.localScale = _pressScale;
        }
        _render.sprite = PressSprite;
        _render.color = PressColor;
        OnEnterEvent.Invoke();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (ScaleWhenPress)
        {
            this.transform.localScale = _normalScale;
        }
        _render.sprite = NormalSprite;
        _render.color = NormalColor;
        OnExitEvent.Invoke();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClickEvent.Invoke();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (ScaleWhenPress)
        {
            this.transform.localScale = _normalScale;
        }
        _render.sprite = NormalSprite;
        _render.color = NormalColor;
        OnPointerUpEvent.Invoke();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (ScaleWhenPress)
        {
            this.transform.localScale = _pressScale;
        }
        _render.sprite = PressSprite;
        _render.color = PressColor;
        OnPointerDownEvent.Invoke();
    }
}
