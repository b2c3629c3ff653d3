/*
 * Animates the sky. The background texture offset drifts on every frame, and the mid-layer sprites
 * move in short bursts. moveMidLayer starts its own 0.4 s burst and, in the same call,
 * LayerController's 0.2 s burst. ChangeMidSprites reskins the sprites from a SkinMidAsset, with
 * SkinManager calling it on each skin change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkyManager : MonoBehaviour
{
    public MeshRenderer bg0;
    public GameObject midLayer;
    public List<SpriteRenderer> mid0List;
    public List<SpriteRenderer> mid1List;
    public static SkyManager instance;
    
    private float bg0Speed = 0.01f;
    private float bg1Speed = 0.6f;
    public LayerController midLayerController;


    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Adds 0.01 to the x offset per second of frame time.
        bg0.material.mainTextureOffset += new Vector2(1f * Time.deltaTime, 0) * bg0Speed;
    }

    public void moveMidLayer()
    {
        StartCoroutine("midLayerMover");
        midLayerController.moveMidLayer();
    }
    /// <summary>
    /// Far sprites move at 3 units/s and near ones at 12, about 1.2 and 4.8 units over the burst.
    /// Wrapping happens only once the burst ends: a sprite below local x −20 moves to 20 plus a
    /// random 0–1.5.
    /// </summary>
    IEnumerator midLayerMover()
    {
        float moveTime = 0.4f;
        while (true)
        {
            moveTime -= Time.deltaTime;
            if (moveTime < 0)
            {
                break;
            }
            for (int i = 0; i < mid0List.Count; i++)
            {
                mid0List[i].transform.position -= new Vector3(3 * Time.deltaTime, 0,0);
            }
            for (int i = 0; i < mid1List.Count; i++)
            {
                mid1List[i].transform.position -= new Vector3(12 * Time.deltaTime, 0,0);
            }
            yield return new WaitForEndOfFrame();
        }
        for (int i = 0; i < mid0List.Count; i++)
        {
            if (mid0List[i].transform.localPosition.x < -20f)
            {
                mid0List[i].transform.localPosition = new Vector3(20f + Random.Range(0f,1.5f), mid0List[i].transform.localPosition.y, mid0List[i].transform.localPosition.z);
            }
        }
        for (int i = 0; i < mid1List.Count; i++)
        {
            if (mid1List[i].transform.localPosition.x < -20f)
            {
                mid1List[i].transform.localPosition = new Vector3(20f + Random.Range(0f,1.5f), mid1List[i].transform.localPosition.y, mid1List[i].transform.localPosition.z);
            }
        }
    }

    public void ChangeMidSprites(SkinMidAsset newAsset)
    {
        for (int i = 0; i < mid0List.Count; i++)
        {
            mid0List[i].sprite = newAsset.mid0;
        }
        // The integer Random.Range excludes its upper bound, so this picks 0 or 1. That chooses a,
        // a, b or a, b, b for the three near sprites, so mid1List needs at least three entries.
        int selected = Random.Range(0, 2);
        if (selected==0)
        {
            mid1List[0].sprite = newAsset.mid1_a;
            mid1List[1].sprite = newAsset.mid1_a;
            mid1List[2].sprite = newAsset.mid1_b;
        }
        else
        {
            mid1List[0].sprite = newAsset.mid1_a;
            mid1List[1].sprite = newAsset.mid1_b;
            mid1List[2].sprite = newAsset.mid1_b;
        }
    }
}
