/*
 * Animation event hook that triggers the game panel's big red-packet effect.
 */
using UnityEngine;
public class AnimationEventScript : MonoBehaviour {

    public void BigHongBao()
    {
        GamePanel.Instance().PlayBigHongBaoEffect();
    }
}
