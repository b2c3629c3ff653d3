/*
 * Applies the chosen skin to the scene and keeps the choice in PlayerPrefs. Start restores the
 * last saved id. setSelectedSkin sets the background colour, cloud texture, terrain, mid-layer
 * material and SkyManager sprites, and shows at most one of three sun objects. instance is set in
 * Awake so that GameController's Start can read skinEntityList.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{

    public List<SkinEntity> skinEntityList;
    public GameObject background;
    public GameObject cloudGo;
    public GameObject sunGo;
    public GameObject sun6;
    public GameObject sun3;
    public GameObject midLayerGo;
    public static SkinManager instance;
    
    public int LastSelectedSkinID{
        set { PlayerPrefs.SetInt("LastSelectedSkinID", value); }
        get { return PlayerPrefs.GetInt("LastSelectedSkinID", 0); }
    }
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        setSelectedSkin(LastSelectedSkinID);
    }

    public void setSelectedSkin(int skinId)
    {
        // The id is stored before the lookup, so an id outside skinEntityList is saved and then
        // throws here.
        LastSelectedSkinID = skinId;
        SkinEntity skinEntity = skinEntityList[LastSelectedSkinID];
        background.GetComponent<SpriteRenderer>().color = skinEntity.inGamebgColor;
        cloudGo.GetComponent<MeshRenderer>().material.mainTexture = skinEntity.cloud1;
        ZippyTerrain2DController.instance.updateTerrains(skinEntity.terrain);
        midLayerGo.GetComponent<MeshRenderer>().material = skinEntity.midLayerMaterial;
        SkyManager.instance.ChangeMidSprites(skinEntity.midAssets);
        // Only ids 2, 3 and 5 each show one sun; any other id hides all three.
        if (skinId == 2)
        {
            sunGo.gameObject.SetActive(true);
        }
        else
        {
            sunGo.gameObject.SetActive(false);
        }

        if (skinId == 3)
        {
            sun3.gameObject.SetActive(true);
        }
        else
        {
            sun3.gameObject.SetActive(false);
        }

        if (skinId == 5)
        {
            sun6.gameObject.SetActive(true);
        }
        else
        {
            sun6.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the stored id on each call, so it follows the latest setSelectedSkin.
    /// </summary>
    public SkinEntity getSelectedSkinEntity()
    {
        return skinEntityList[LastSelectedSkinID];
    }
}
