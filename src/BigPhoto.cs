/*
 * Displays one large photo in a scroll view and slowly scrolls it up and down in a loop until the
 * user drags it. SetData requests the photo from the loader. LoadPhotoEnd then applies the texture
 * and the review-state flags, and shows the delete button only for the viewing player's own photo.
 * Drag events are forwarded to the ScrollRect and pause the automatic scrolling while they last.
 * Deleting removes the photo from the account's list, asks the server to delete it and shows the
 * empty background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BigPhoto : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler {

    RawImage m_image = null;
    Transform m_tfExamineFlag = null;
    Transform m_tfNoneFlag = null;
    Transform m_tfNotPassFlag = null;
    PhotoInfo m_info;
    Button m_btnDelPhoto = null;
    bool m_bInDrag = false;
    ScrollRect m_sr = null;
    float m_fRun = 0;
    ulong m_uPlayerID = 0;
    void Awake(){
        m_btnDelPhoto = transform.Find("DeletePhoto").GetComponent<Button>();
        m_btnDelPhoto.onClick.AddListener(DeleteCurrentSelectPhoto);
        m_image = transform.Find("Viewport/Content/RawImage").GetComponent<RawImage>();
        m_tfExamineFlag = transform.Find("ExamineSign");
        m_tfNoneFlag = transform.Find("BK");
        m_tfNotPassFlag = transform.Find("NotPass");
        m_sr = transform.GetComponent<ScrollRect> ();
    }

    void Start () {
	}
	
	void Update () {
        if (m_bInDrag) {
            return;
        }
		m_fRun += Time.deltaTime;
        // Elapsed milliseconds wrap at ShowPicTimeInMillisecond and map to an angle from 0 to 2π.
        // The cosine then moves the position from 1 (top) down to 0 and back once per period, so
        // halfway through the period it sits at 0.
        float fRad = ((float)(Mathf.FloorToInt(m_fRun*1000) % (GameDefine.ShowPicTimeInMillisecond)) / GameDefine.ShowPicTimeInMillisecond) * 2 * Mathf.PI;
        m_sr.verticalNormalizedPosition = Mathf.Cos (fRad) * 0.5f + 0.5f;
	}

    public void SetData(PhotoInfo info,ulong uPlayerID){
        m_bInDrag = false;
        m_info = info;
        m_uPlayerID = uPlayerID;
        // Stays hidden until the load callback decides ownership.
        m_btnDelPhoto.gameObject.SetActive(false);
        if (m_info == null) {
            m_image.texture = null;
            m_tfNoneFlag.gameObject.SetActive (true);
            m_uPlayerID = 0;
        } else {
            PhotoLoadMgr.Instance ().LoadPhoto (info.m_strPhotoName, PhotoViewMode.PhotoViewMode_Big,info.m_photoState, LoadPhotoEnd);
        }
    }

    void DeleteCurrentSelectPhoto(){
        if (m_info != null) {
            string path = m_info.m_strPhotoName;
            AccountInfoMgr.Instance ().ListPicture.Remove (m_info);
            ServerMsgMgr.Instance ().DelPicture (path,0);
            m_info = null;
            m_image.texture = null;
            m_tfNoneFlag.gameObject.SetActive (true);
        }
    }

    void LoadPhotoEnd(string strPhotoName,Texture tex){
        
        // The Contains check drops callbacks for a photo no longer shown, such as one replaced by
        // a later SetData.
        if (m_info != null && strPhotoName.Contains (m_info.m_strPhotoName)) {
            if (tex == null) {
                Debug.LogError ("!!!!");
            } else {
                m_image.texture = tex;
            }
            // Resetting the timer starts each newly loaded photo at the top.
            m_fRun = 0;
            m_tfNoneFlag.gameObject.SetActive (false);
            m_tfExamineFlag.gameObject.SetActive(m_info.m_photoState == ePhotoState.ePhotoState_Examine);

            m_btnDelPhoto.gameObject.SetActive(m_uPlayerID ==AccountInfoMgr.Instance().PlayerID);

            m_tfNotPassFlag.gameObject.SetActive (m_info.m_photoState == ePhotoState.ePhotoState_NotPass);
        } else if (m_info == null) {
            m_tfNoneFlag.gameObject.SetActive (true);
        }
    }

    public virtual void OnBeginDrag (UnityEngine.EventSystems.PointerEventData eventData){
        m_bInDrag = true;
        m_sr.OnBeginDrag (eventData);
    }
    public virtual void OnDrag (UnityEngine.EventSystems.PointerEventData eventData){
        m_sr.OnDrag (eventData);
    }
    public virtual void OnEndDrag (UnityEngine.EventSystems.PointerEventData eventData){
        m_bInDrag = false;
        m_sr.OnEndDrag (eventData);
    }
}
