/*
 * A pooled pickup owned by ElementMgr. On first activation Start gives it a trigger box collider,
 * a random prefab from ElementMgr.ResList as its visual and a disabled TrackPlayer. FlyToPlayer
 * turns the tracker on toward a target transform. Destroy hands the element back to the pool and
 * hides it, and Initialize readies a reused one.
 */
using UnityEngine;

public class Element : MonoBehaviour
{
	private ushort m_nBallID = 0;
	private float m_fLeftTime = GameDefine.ELEMENTTRACK_USETIME;

	TrackPlayer m_tc;
	Animation m_anim;
	bool m_bDestroy = false;
	public ushort BallID
	{
		get { return m_nBallID; }
		set { m_nBallID = value; }
	}

	public void InitPosition(float x, float y){
		transform.position = new Vector3(x,y,1f);
	}
    // Use this for initialization
    void Start()
    {
		InitPhysics ();
		InitImage ();
		m_tc = gameObject.AddComponent<TrackPlayer>();
		m_tc.enabled = false;
		m_bDestroy = false;
		// Replaces the z set by InitPosition with the depth for weight 1.
		transform.position = new Vector3( transform.position.x, transform.position.y, GameDefine.GetZWithWeight(1));
	}

	public void Initialize() {
		// Elements pooled inactive get Initialize before their first activation, so Start hasn't
		// run yet and these may still be null.
		if (m_tc != null) {
			m_tc.enabled = false;
		}
		if (m_anim != null) {
			m_anim.Rewind();
			m_anim.Sample();
		}

		m_bDestroy = false;
		m_fLeftTime = GameDefine.ELEMENTTRACK_USETIME;

		if (m_anim != null) {
			m_anim.transform.localScale = Vector3.one;
			m_anim.transform.rotation = Quaternion.identity;
			m_anim.transform.localPosition = Vector3.zero;
		}
	}

	protected virtual void InitPhysics(){
		BoxCollider bc = gameObject.AddComponent<BoxCollider>();
		bc.center = Vector3.zero;
		bc.size = GameDefine.SIZE_ELEMENT_BOXCOLLIDER;
		bc.isTrigger = true;
	}

	protected virtual void InitImage()
	{
		// Integer Random.Range excludes the upper bound, so any prefab can be picked; ResList must
		// not be empty when Start runs.
		int nIdx = UnityEngine.Random.Range (0, ElementMgr.Instance().ResList.Count);
		GameObject go = Instantiate(ElementMgr.Instance().ResList[nIdx]) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.rotation = Quaternion.identity;
		m_anim = go.GetComponent<Animation>();
	}

	public void FlyToPlayer(Transform tf) {
		m_tc.enabled = true;
		m_tc.Init ();
		m_tc.SetTarget (tf, GameDefine.ELEMENTTRACK_USETIME, null);

		if (m_anim != null) {
			m_anim.Play();
		}
	}

	public void Destroy() {
		m_bDestroy = true;
		ElementMgr.Instance ().AddToPool (this);
		gameObject.SetActive (false);
	}
}
