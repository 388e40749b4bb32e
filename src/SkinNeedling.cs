/*
 * A trigger object for a scene element with an id and a weight. The weight sets the depth it is
 * drawn at. On Start it adds a trigger box collider and loads its prefab as a child.
 */
using UnityEngine;

public class SkinNeedling : MonoBehaviour {

    private ushort m_nBallID;
    private float m_nWeight;

    public ushort BallID { get { return m_nBallID; } set { m_nBallID = value; } }
    /// <summary>
    /// The id is added in ten-thousandths, so BallID has to be set before Weight. With id 25, a
    /// weight of 3 is stored as 3.0025, which keeps equal weights apart in GetZWithWeight.
    /// </summary>
    public float Weight { get { return m_nWeight; } set { m_nWeight = value; m_nWeight += m_nBallID / 10000.0f; } }

    public void InitPosition(float x, float y)
    {
        // Uses the stored weight, so the z follows whatever Weight was last set.
        this.transform.position = new Vector3(x, y, GameDefine.GetZWithWeight(Weight));
    }

    void Start () {
        // Start runs only once per component, so a pooled object that is reactivated does not get
        // a second collider or image.
        InitPhysics();
        InitImage();
    }

    protected virtual void InitPhysics()
    {
        BoxCollider boxCollider = this.gameObject.AddComponent<BoxCollider>();
        boxCollider.center = Vector3.zero;
        boxCollider.size = GameDefine.SIZE_ELEMENT_BOXCOLLIDER;
        boxCollider.isTrigger = true;
    }

    protected virtual void InitImage()
    {
        ResLoadMgr.Instance().LoadRes("skinneedling", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            GameObject objBall = Instantiate(br.m_resObj) as GameObject;
            objBall.transform.parent = this.transform;
            objBall.transform.localPosition = Vector3.zero;
            objBall.transform.rotation = Quaternion.identity;
        });
    }
}
