/*
 * Moves a skill effect object in a straight line to a target point over a given time, turning it
 * to face the way it travels. Chase sets the target and a speed chosen so the trip lasts the
 * requested milliseconds. Update moves the object until that time runs out. The object is removed
 * only when FlyEndDestroy is called.
 */
using UnityEngine;

public class SkillBody : MonoBehaviour
{
    private PosChase m_posChase;
    private float m_fSpeed;

    public SkillBody()
    {
    }

    public void InitPosition(float x, float y)
    {
        this.transform.position = new Vector3(x, y, GameDefine.GetZWithWeight(1));
    }

    void Start()
    {
        InitImage();
    }

    void Update()
    {
        if(null != m_posChase)
        {
            Vector3 vec3Dir = new Vector3(m_posChase.fX, m_posChase.fY, 0) - this.transform.position;

            // Moves the object a fixed speed toward the target each frame.
            this.transform.position += vec3Dir.normalized * m_fSpeed * Time.deltaTime;
            // Turns the object so its local x axis points the way it is travelling.
            this.transform.rotation = Quaternion.FromToRotation(Vector3.right, vec3Dir.normalized);

            m_posChase.usedTime -= Time.deltaTime;
            if(0 >= m_posChase.usedTime)
            {
                // Dropping the chase stops all movement, and the object stays where it is until
                // FlyEndDestroy is called.
                m_posChase = null;
            }
        }
    }

    protected virtual void InitImage()
    {
        ResLoadMgr.Instance().LoadRes("blast_claw", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            GameObject objBall = Instantiate(br.m_resObj) as GameObject;
            objBall.transform.parent = this.transform;
            objBall.transform.localPosition = Vector3.zero;
            objBall.transform.rotation = Quaternion.identity;
        });
    }

    public void Chase(float fX, float fY, ushort usedTime)
    {
        m_posChase = new PosChase();
        m_posChase.fX = fX;
        m_posChase.fY = fY;
        // Milliseconds to seconds: 500 becomes 0.5.
        m_posChase.usedTime = usedTime / 1000.0f;
        // Picks the speed that covers the distance in the given time, for example a 5 unit
        // distance over 0.5 s gives 10 units per second.
        m_fSpeed = Vector3.Distance(this.transform.position, new Vector3(fX, fY, 0)) / m_posChase.usedTime;
    }

    public void FlyEndDestroy()
    {
        Destroy(this.gameObject);
    }
}
