/*
 * Shows a RoomBall's default skin. InitDefault clones the player's loaded skin prefab under this
 * object, swaps in the player's shared materials and refreshes the ball's image and color. Every
 * m_fCheckTime seconds Update picks an expression animation from the opposing balls nearby.
 * SetActive can be called before the skin exists; the stored flag is applied when the skin is
 * created.
 */
using UnityEngine;

public class DefaultSkinComponent : MonoBehaviour {
	public RoomBall m_roomBall;
	GameObject m_gObj;
	bool m_bActive = false;

	float m_fTimer;
	/// <summary>
	/// Static, so every skin shares the same check interval.
	/// </summary>
	static float m_fCheckTime = 2.0f;
	Animator m_animComponent;

    public void Initialize() {
		if (m_gObj != null) {
			Destroy (m_gObj);
			m_gObj = null;
		}
    }

	public void InitDefault() {
		if (m_roomBall.RoomPlayer.m_gObjLoadObjectDefaultSkin != null) {
			m_gObj = Instantiate(m_roomBall.RoomPlayer.m_gObjLoadObjectDefaultSkin) as GameObject;

			// Setting transform.parent keeps the world scale, so the prefab's local scale is
			// reapplied after parenting.
			Vector3 localScale = m_roomBall.RoomPlayer.m_gObjLoadObjectDefaultSkin.transform.localScale;
			m_gObj.transform.parent = transform;
			m_gObj.transform.localPosition = Vector3.zero;
			m_gObj.transform.localScale = localScale;
			m_gObj.SetActive(m_bActive);

			m_animComponent = m_gObj.GetComponent<Animator>();

			Renderer[] renderers = m_gObj.GetComponentsInChildren<Renderer>();
			for(int r = 0; r < renderers.Length; r++) {
				for(int m = 0; m < renderers[r].sharedMaterials.Length; m++) {
					if (renderers[r].sharedMaterials[m] == null) continue;
					string strShareName = GameDefine.NameSpitInstance( renderers[r].sharedMaterials[m].name);
					strShareName += renderers[r].gameObject.name;
					// The key is the material name passed through NameSpitInstance plus the
					// renderer's GameObject name, so one material on two differently named objects
					// can map to different shared materials.
					if(m_roomBall.RoomPlayer.m_dicShareMaterials.ContainsKey(strShareName) ) {
						// sharedMaterials returns a copy of the array, so the changed copy is
						// assigned back to the renderer.
						Material[] mats = renderers[r].sharedMaterials;
						mats[m] = m_roomBall.RoomPlayer.m_dicShareMaterials[strShareName];
						renderers[r].sharedMaterials = mats;
					}
				}
			}

			m_roomBall.CheckImageShow();
			m_roomBall.RefreshColor();
		}
	}

    
    public void SetActive(bool bA) {
		m_bActive = bA;
		if (m_gObj == null) {
			return;
		} 
		
		m_gObj.SetActive (m_bActive);
    }

	// Update is called once per frame
	void Update () {
		if (m_animComponent == null) {
			return;
		}

		m_fTimer += Time.deltaTime;

		if (m_fTimer >= m_fCheckTime) {
			CheckAnim ();
		}
	}

	public void PlayAnim(string anim) {
		if (m_animComponent != null) {
			m_animComponent.Play (anim);
		}
	}

	public void CD() {
		m_fTimer = 0;
	}

	void CheckAnim() {
		
		// Searches 3D colliders on the normal-player layer within three times this ball's radius.
		Collider[] allFighters = Physics.OverlapSphere (m_roomBall.transform.position, m_roomBall.Radius * 3, 1 << LayerMask.NameToLayer (GameDefine.NORMALPLAYER_LAYER)); 
		
		int nCountGreater = 0;
		int nCountLess = 0;

		for (int i = 0; i < allFighters.Length; i++) {
			RoomBall rb = allFighters [i].GetComponent<RoomBall> ()  ;
			if (rb == null)  
			{
				continue;
			}
			
			if (rb.RoomPlayer.SameFaction (m_roomBall.RoomPlayer.FactionID)) {
				continue;
			}
			
			// Ties count as lighter, so an equal-weight opponent gives the happy face.
			if (rb.GetWeight () > m_roomBall.GetWeight ()) {
				nCountGreater++;
			}else { 
				nCountLess++;
			}
		}
		
		// Any heavier opponent outweighs lighter ones: one heavier and three lighter still plays
		// Nervous, and no opponents plays Normal.
		if (nCountGreater > 0) {
			PlayAnim (  GameDefine.m_dicSkinAnim[eSkinAnimType.eSkinAnimType_Nervous]);
		}else if (nCountLess > 0) {
			PlayAnim ( GameDefine.m_dicSkinAnim[eSkinAnimType.eSkinAnimType_Happy]);
		}else {
			PlayAnim ( GameDefine.m_dicSkinAnim[eSkinAnimType.eSkinAnimType_Normal]);
		}
		
		// Resets the timer so the next check is another m_fCheckTime away; calling CD from outside
		// postpones it the same way.
		CD ();
	}
}
