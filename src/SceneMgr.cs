/*
 * Moves two background layers of a loaded scene prefab so they follow the tracked player.
 * LoadScene instantiates the prefab and finds its middle and far layer children by name. Each
 * frame, Update works out how far the player's centre is from the scene centre and shifts each
 * layer from that centre by the distance times its own coefficient. Nothing moves until both
 * SetTrackPlayer and LoadScene have supplied their parts, and ClearScene stops the layer movement
 * again.
 */
using UnityEngine;
public class SceneMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance returns null until this component has awoken.
    /// </summary>
    private static SceneMgr m_instance;
    private MainRoomPlayer m_trackMainRoomPlayer;
    private GameObject m_sceneObje;
    private Transform m_tfLayerMiddle;
    private Transform m_tfLayerFar;
    /// <summary>
    /// World position of the scene rectangle's centre, used as the rest position of both layers.
    /// </summary>
    private Vector2 m_middlePoint = Vector2.zero;

    public SceneMgr()
    {
    }

    public static SceneMgr Instance()
    {
        return m_instance;
    }
    void Awake()
    {
        m_instance = this;

        m_middlePoint = GameDefine.SCENE_RECT.NormalizedToPoint(Vector2.one / 2);
    }

    void Update()
    {
        UpdateLayer();
    }

    public void SetTrackPlayer(MainRoomPlayer mrp)
    {
        m_trackMainRoomPlayer = mrp;
    }

    void UpdateLayer()
    {
        // Nothing to follow until SetTrackPlayer has been given a player.
        if (m_trackMainRoomPlayer == null)
            return;

        if (m_tfLayerMiddle != null)
        {
            // Normalized position of the player relative to the scene centre; a 100 by 80 scene at
            // normalized (0.5, 0.25) gives (0, -20) before the coefficient is applied.
            Vector2 v2MiddleLayerOffset = GameDefine.SCENE_RECT.PointToNormalized(m_trackMainRoomPlayer.Center) - Vector2.one / 2;
            // Assigning a Vector2 to position sets z to 0, whatever z the layer had in the prefab.
            m_tfLayerMiddle.position = m_middlePoint + new Vector2(v2MiddleLayerOffset.x * GameDefine.SCENE_WITH, v2MiddleLayerOffset.y * GameDefine.SCENE_HEIGHT) * GameDefine.SCENEMIDDLEMOVECOEFFICIENT;
        }

        if (m_tfLayerFar != null)
        {
            Vector2 v2FarLayerOffset = GameDefine.SCENE_RECT.PointToNormalized(m_trackMainRoomPlayer.Center) - Vector2.one / 2;
            // Same offset as the middle layer with a different coefficient; with the (0, -20)
            // offset and a coefficient of 0.2 the layer sits 4 units below the centre.
            m_tfLayerFar.position = m_middlePoint + new Vector2(v2FarLayerOffset.x * GameDefine.SCENE_WITH, v2FarLayerOffset.y * GameDefine.SCENE_HEIGHT) * GameDefine.SCENEFARMOVECOEFFICIENT;
        }
    }

    public void LoadScene(int nID = 0)
    {
        // The prefab arrives in a callback, so the layer fields stay null and UpdateLayer skips
        // them until loading finishes.
        ResLoadMgr.Instance().LoadRes("testscene", BundleResType.BundleResType_Prefab, (BundleRes br) =>
        {
            m_sceneObje = Instantiate(br.m_resObj) as GameObject;
            // The scene root is pushed to z = 10.
            m_sceneObje.transform.position = Vector3.forward * 10;
            // Find returns null when no child has that name, and UpdateLayer then leaves that
            // layer alone.
            m_tfLayerMiddle = m_sceneObje.transform.Find(GameDefine.SCENELAYERMIDDLE);
            m_tfLayerFar = m_sceneObje.transform.Find(GameDefine.SCENELAYERFAR);
        });
    }

    public void ClearScene()
    {
        if (m_sceneObje != null)
            Destroy(m_sceneObje);
        // Clearing the layer fields stops UpdateLayer from writing to transforms of the destroyed
        // object.
        m_tfLayerMiddle = null;
        m_tfLayerFar = null;
    }
}
