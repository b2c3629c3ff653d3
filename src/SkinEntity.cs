/*
 * Holds the data for one skin: background colours, cloud and terrain textures, the mid-layer
 * material and the mission that unlocks it. SkinMidAsset groups the three sprites that SkyManager
 * spreads across its mid layers.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SkinMidAsset
{
    public Sprite mid0;
    public Sprite mid1_a;
    public Sprite mid1_b;
}
public class SkinEntity : MonoBehaviour
{
    public Color panelBgColor;
    public Color inGamebgColor;
    public Sprite miniIcon;
    public Texture cloud1;
    public Material midLayerMaterial;
    public Texture terrain;
    public MissionType missionType;
    public int missionAchieveValue;
    public SkinMidAsset midAssets;
}
