/*
 * Drives an on-screen UI joystick: pointer events move a thumb RectTransform within Radius of a
 * base RectTransform, and the normalized base-to-thumb offset is kept in Delta for listeners of
 * OnStartMove, OnMove and OnEndMove. OnPointerDown and OnDrag take the touch inside this object's
 * rectangle, convert it to canvas units and place thumb and base by JoytickMode. While dragging,
 * Update runs StaticMode each frame in every mode and fires OnMove; otherwise it eases the base
 * back to its start and maps keyboard axes to eight thumb directions.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Static keeps the base fixed; Dynamic1 pulls it along when the thumb is beyond Radius; Dynamic2
/// recentres it on the press only; Dynamic3 recentres it on the press and pulls it along while
/// dragging.
/// </summary>
[System.Serializable]
public enum JoytickMode
    {
        Static,//Tinhs
        Dynamic1,
        Dynamic2,
        Dynamic3

    }
[System.Serializable]
public class JoytickControl : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
    //List Events
    [System.Serializable]
    //UnityEvent

    public class OnMoveHandler : UnityEvent<Vector2> { }
    public UnityEvent OnStartMove;//start control
    public UnityEvent OnMove;//showing delta and direction injoytick
    public UnityEvent OnEndMove;//end control

    public Canvas MyCanvas;
    public RectTransform Joytick;
    public RectTransform Thumb;
    public bool IsDynamic;
    public float Radius;
    public bool IsCustumnRadius;
    public bool UseWithKeyBoard;


    public bool isShowEvents = true, isShowSprite = true, isShowJoytickMode = true;
    public JoytickMode JoytickMode;
    public Vector2 Delta;



    /// <summary>
    /// _tempPosition holds the last matched touch in canvas units and keeps its value when no touch
    /// matches.
    /// </summary>
    private Vector2 _defaultPosition, _tempPosition;
    private bool _onDrag;

    

    private void OnEnable()
    {
        // OnPointerUp ignores its argument, so null is accepted; enabling also fires OnEndMove.
        OnPointerUp(null);
    }
    private void Start()
    {
        if(MyCanvas ==null)
        {
            // Needs a Canvas on the parent when none is assigned.
            MyCanvas = this.transform.parent.GetComponent<Canvas>();
        }
        _defaultPosition = Joytick.anchoredPosition;

        if(!IsCustumnRadius)
        {
            // A 200-wide base and 80-wide thumb give (200 - 80) / 2 = 60.
            Radius = Joytick.sizeDelta.x - Thumb.sizeDelta.x;
            Radius /= 2;
        }
    }
    private void Update()
    {
            var h = Input.GetAxisRaw("Horizontal");
            var v = Input.GetAxisRaw("Vertical");

        if (!_onDrag)
        {
            // With Radius 60 and a 0.016 s frame the base covers 0.96 of the gap per frame;
            // factors above 1 are clamped, snapping it home.
            Joytick.anchoredPosition3D = Vector2.Lerp(Joytick.anchoredPosition, _defaultPosition, Time.deltaTime * Radius);
            Thumb.anchoredPosition = Joytick.anchoredPosition;
        }
        else
        {
            UpdateJoytick();
            StaticMode();
        }
            // Set every frame, so the keyboard branch runs whenever no drag is active.
            UseWithKeyBoard = true;
        

        if (!UseWithKeyBoard || _onDrag) return;


        // Axes count at 0.5 or beyond, vertical checked first; diagonals use a normalized sum so
        // the thumb stays Radius away, about (42.4, 42.4) for Radius 60.
        if (v >= .5f)
        {
            if (h >= .5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.up + Vector2.right).normalized * Radius;
            }
            else if (h <= -.5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.up + Vector2.left).normalized * Radius;
            }
            else
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + Vector2.up * Radius;
            }
            Delta = Thumb.anchoredPosition - Joytick.anchoredPosition;
            Delta.Normalize();
            OnMove.Invoke();
        }
        else if (v <= -.5f)
        {
            if (h >= .5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.down + Vector2.right).normalized * Radius;
            }
            else if (h <= -.5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.down + Vector2.left).normalized * Radius;
            }
            else
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + Vector2.down * Radius;
            }
            Delta = Thumb.anchoredPosition - Joytick.anchoredPosition;
            Delta.Normalize();
            OnMove.Invoke();
        }
        else if (h <= -.5f)
        {
            if (v >= .5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.left + Vector2.up).normalized * Radius;
            }
            else if (v <= -.5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.left + Vector2.down).normalized * Radius;
            }
            else
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + Vector2.left * Radius;
            }

            Thumb.anchoredPosition = Joytick.anchoredPosition + Vector2.left * Radius;
            Delta = Thumb.anchoredPosition - Joytick.anchoredPosition;
            Delta.Normalize();
            OnMove.Invoke();
        }
        else if (h >= .5f)
        {
            if (v >= .5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.right + Vector2.up).normalized * Radius;
            }
            else if (v <= -.5f)
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.right + Vector2.down).normalized * Radius;
            }
            else
            {
                Thumb.anchoredPosition = Joytick.anchoredPosition + (Vector2.right + new Vector2(0,.001f)) * Radius;
            }
            Delta = Thumb.anchoredPosition - Joytick.anchoredPosition;
            Delta.Normalize();
            OnMove.Invoke();
        }
        else
        {
            // With no drag and no axis past 0.5, OnEndMove fires every frame.
            OnEndMove.Invoke();
            return;
        }



    }

    

    private void OnDrawGizmos()
    {
    }
    /// <summary>
    /// Runs every frame of a drag, so OnMove repeats even when the finger is still.
    /// </summary>
    private void UpdateJoytick()
    {
        OnMove.Invoke();
    }
    //function when touch
    public void OnPointerDown(PointerEventData eventData)
    {
        _onDrag = true;
        GetPosition();

        //Static
        if (JoytickMode == JoytickMode.Static)
        {
            StaticMode();
        }else if(JoytickMode == JoytickMode.Dynamic1)
        {
            Thumb.anchoredPosition = _tempPosition;
            if((Thumb.anchoredPosition - Joytick.anchoredPosition).magnitude >Radius)
            {
                // Pulls the base along the same line until it is exactly Radius behind the thumb:
                // base (0,0), Radius 60, touch (100,0) moves it to (40,0).
                Joytick.anchoredPosition = Thumb.anchoredPosition - (Thumb.anchoredPosition - Joytick.anchoredPosition).normalized * Radius;
            }
        }
        else if (JoytickMode == JoytickMode.Dynamic2)
        {
            Thumb.anchoredPosition = _tempPosition;
            Joytick.anchoredPosition = _tempPosition;
        }
        else if (JoytickMode == JoytickMode.Dynamic3)
        {
            Thumb.anchoredPosition = _tempPosition;
            Joytick.anchoredPosition = _tempPosition;
        }
            // Normalize keeps a zero vector at zero, so Dynamic2 and Dynamic3 start with Delta
            // (0,0).
            Delta = Thumb.anchoredPosition - Joytick.anchoredPosition;
            Delta.Normalize();
            OnStartMove.Invoke();
    }
    //function when Remove finger
    public void OnPointerUp(PointerEventData eventData)
    {
        OnEndMove.Invoke();
        _onDrag = false;
    }
    //calling everyframe for joytick runtime
    public void OnDrag(PointerEventData eventData)
    {
        _onDrag = true;
        GetPosition();
        //Static
        if (JoytickMode == JoytickMode.Static)
        {
            StaticMode();
        }
        if (JoytickMode == JoytickMode.Dynamic1 || JoytickMode == JoytickMode.Dynamic3)
        {
            // Eases the thumb toward the touch at ten times the frame time, then drags the base as
            // in OnPointerDown.
            Thumb.anchoredPosition = Vector2.Lerp(Thumb.anchoredPosition, _tempPosition, Time.deltaTime * 10);
            if((Thumb.anchoredPosition - Joytick.anchoredPosition).magnitude > Radius)
            {
                Joytick.anchoredPosition = Thumb.anchoredPosition - (Thumb.anchoredPosition - Joytick.anchoredPosition).normalized * Radius;
            }
        }
            Delta = Thumb.anchoredPosition - Joytick.anchoredPosition;
            Delta.Normalize();
    }
    //calling with the static mode of joytick 
    private void StaticMode()
    {
        // The target is the touch clamped to the Radius circle around the base, eased at twenty
        // times the frame time: base (0,0), Radius 60, touch (100,0) targets (60,0).
        Thumb.anchoredPosition = (_tempPosition - Joytick.anchoredPosition).magnitude > Radius ? Vector2.Lerp(Thumb.anchoredPosition, Joytick.anchoredPosition + (_tempPosition - Joytick.anchoredPosition).normalized * Radius,Time.deltaTime * 20) :Vector2.Lerp(Thumb.anchoredPosition, _tempPosition, Time.deltaTime * 20);
    }
    // calling to get current position of finger
    private void GetPosition()
    {
        // Only Input touches are read; the first one inside this object's rectangle wins.
        if(Input.touchCount > 0)
        {
            int max = Input.touchCount;
            for (int i = 0; i < max; i++)
            {
                if (CheckPoint(Input.GetTouch(i).position))
                {
                    _tempPosition = ConvertToCanvasPoint(Input.GetTouch(i).position);
                    return;
                }
            }
        }
    }
    //convert screen point to canvas point
    private Vector2 ConvertToCanvasPoint(Vector2 input)
    {
        Vector2 temp;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(MyCanvas.transform as RectTransform, input, MyCanvas.worldCamera, out temp);
        // The local point is measured from the canvas pivot; adding half the canvas size moves the
        // origin to the lower-left corner when that pivot is centred.
        return (temp + MyCanvas.GetComponent<RectTransform>().sizeDelta / 2);
    }
    //Check when finger is used.
    private bool CheckPoint(Vector2 position)
    {
        if (RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, position, MyCanvas.worldCamera))
        {
            return true;
        }

        return false;
    }
    public float GetAngle()
    {
        // Degrees in -180..180, 0 pointing right and 90 up; a zero Delta gives 0.
        return Mathf.Atan2(Delta.y, Delta.x) * Mathf.Rad2Deg;
    }
}
