/*
 * Hold-to-repeat button. Pointer down fires onTrigger at once and tints the Image with the pressed
 * colour. While the button stays pressed, FixedUpdate adds the fixed timestep and fires again each
 * time OneceActionTime seconds have built up. Pointer up, pointer exit, enable and disable all
 * clear the pressed state and restore the colour captured in Awake. An Image component on the same
 * GameObject is required.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PressButton : MonoBehaviour, IPointerUpHandler, IDragHandler, IPointerDownHandler, IPointerExitHandler
{
    bool m_bPressed = false;
    /// <summary>
    /// The setter also resets the repeat timer and swaps the tint, so every press starts a full
    /// interval before its first repeat.
    /// </summary>
    bool Pressed
    {
        get { return m_bPressed; }
        set
        {
            m_bPressed = value;
            m_fCurrentUpdateTime = 0f;
            if (m_bPressed)
            {
                m_image.color = m_colPressedColor;
            }
            else
            {
                m_image.color = m_colNormalColor;
            }
        }
    }

    public Color m_colPressedColor = Color.white;
    Color m_colNormalColor = Color.white;

    public float OneceActionTime
    {
        get { return m_fOnceTime; }
        set
        {
            m_fOnceTime = value;
        }
    }
    /// <summary>
    /// Seconds between repeats while held; defaults to 0.1.
    /// </summary>
    private float m_fOnceTime = 0.1f;

    float m_fCurrentUpdateTime = 0f;
    public UnityEvent onTrigger;

    private Image m_image;

    //=======================================
    public void OnPointerDown(PointerEventData eventData)
    {
        Pressed = true;
        onTrigger.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Pressed = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Pressed = false;
    }

    public void OnEnable()
    {
        Pressed = false;
    }

    public void OnDisable()
    {
        Pressed = false;
    }

    //=======================================

    void Awake()
    {
        m_image = gameObject.GetComponent<Image>();
        if (m_image == null)
        {
            Debug.LogError("PressedButton Need ImageComponent!");
        }

        // The Image's starting colour becomes the released colour that Pressed = false restores.
        m_colNormalColor = m_image.color;
    }

	void Start () {

	}

	void Update () {

	}

    void FixedUpdate() {
        if (Pressed) {
            m_fCurrentUpdateTime += Time.fixedDeltaTime;
            if (m_fCurrentUpdateTime >= OneceActionTime) {
                // Subtracting the interval keeps the overshoot instead of dropping it, so the
                // average repeat rate stays at one trigger per interval.
                m_fCurrentUpdateTime -= OneceActionTime;
                onTrigger.Invoke();
            }
        }
    }

}
