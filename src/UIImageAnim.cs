/*
 * Plays a sprite flipbook on an Image. Each time m_fIntervalTime seconds pass, it advances the
 * index and sets overrideSprite. Looping wraps modulo the sprite count; otherwise the index stops
 * at the count and the last sprite stays shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIImageAnim : MonoBehaviour
{
    public List<Sprite> m_listSprites = new List<Sprite>();
    public float m_fIntervalTime = 0.1f;
    private float m_fCurrentTimer = 0f;
    public bool m_bLoop = false;
    int m_nCurrentIndex = 0;
    Image m_image = null;
       
	void Start () 
	{
        m_image = gameObject.GetComponent<Image>();
        if (m_image == null)
        {
            Debug.LogError("Can not find Image Component!!");
        }

        m_fCurrentTimer = 0f;
	}

    void Update()
    {
        m_fCurrentTimer += Time.deltaTime;
        if (m_fCurrentTimer >= m_fIntervalTime)
        {
            // Subtracting the interval keeps leftover time so frame timing does not drift, but at
            // most one frame advances per Update.
            m_fCurrentTimer -= m_fIntervalTime;
            ++m_nCurrentIndex;
            if (m_bLoop)
            {
                m_nCurrentIndex %= m_listSprites.Count;
                m_image.overrideSprite = m_listSprites[m_nCurrentIndex];
            }
            else
            {
                // Example with 4 sprites: indices 1, 2 and 3 are shown, then the index is capped
                // at 4 and nothing new is assigned.
                m_nCurrentIndex = Mathf.Min(m_nCurrentIndex, m_listSprites.Count);
                if (m_nCurrentIndex != m_listSprites.Count)
                {
                    m_image.overrideSprite = m_listSprites[m_nCurrentIndex];
                }
            }
        }
    }
}
