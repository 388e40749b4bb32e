/*
 * Tints its Image while it is pressed and raises OnClickExp when the pointer is released after a
 * press that did not leave the object. Pointer-down sets Pressed, and leaving or releasing clears
 * it. The setter keeps the flag and the tint in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonExp : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerExitHandler, IPointerUpHandler
{

    bool m_bPressed;

    private Image m_image;
    public UnityEvent OnClickExp;

    /// <summary>
    /// The pressed tint comes from the inspector; the normal tint is captured from the Image in
    /// Awake, so releasing restores the original colour.
    /// </summary>
    public Color m_colPressedColor = Color.white;
    private Color m_colNormalColor = Color.white;

    private bool Pressed
    {
        get
        {
            return m_bPressed;
        }

        set
        {
            m_bPressed = value;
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

    void Awake()
    {
        m_image = this.gameObject.GetComponent<Image>();
        if (m_image == null)
        {
            UnityEngine.Debug.LogError("ButtonExp Need ImageComponent!");
        }
        m_colNormalColor = m_image.color;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    // Pointer events

    public void OnPointerDown(PointerEventData eventData)
    {
        Pressed = true;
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
        // The event fires only if the press survived until release; down, then exit, then up
        // clears Pressed at exit and raises nothing.
        if (Pressed)
        {
            Pressed = false;
            OnClickExp.Invoke();
        }
    }
}
