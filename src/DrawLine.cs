/*
 * Draws net strings as straight segments between paired transforms, with one instance per side
 * chosen by dir. Use hands in the endpoint arrays and turns rendering on. Each Update then moves
 * line renderer i between starts[i] and ends[i], creating renderers from MyAssetManager's prefab
 * as needed. End and GameOver park every line far away at (1000, 1000) and stop rendering, keeping
 * the renderers for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DrawLine : MonoBehaviour
{
    public EDir dir;
    private static DrawLine _leftinstance;
    private static DrawLine _rightinstance;

    /// <summary>
    /// Found lazily by scanning for the DrawLine whose dir matches; while none exists it stays null
    /// and rescans on every access.
    /// </summary>
    public static DrawLine LeftInstance {
        get { 
            return _leftinstance ?? (_leftinstance = FindObjectsOfType<DrawLine>().FirstOrDefault(d => d.dir == EDir.Left));
        }
    }

    public static DrawLine RightInstance {
        get {
            return _rightinstance ?? (_rightinstance = FindObjectsOfType<DrawLine>().FirstOrDefault(d => d.dir == EDir.Right));
        }
    }

    public List<LineRenderer> lineRenderers;

    public Transform[] starts;
    public Transform[] ends;

    public Material NetMaterial;
    bool render;

    void Update()
    {
        if (render)
            RenderLines();
    }

    Material _material;

    /// <summary>
    /// Caches NetMaterial on first use.
    /// </summary>
    Material material {
        get { 
            return _material ?? (_material = NetMaterial);
        }
    }

    public void Use(Transform[] starts, Transform[] ends)
    {
        this.starts = starts;
        this.ends = ends;
        render = true;
    }

    public void End()
    {
        for (int i = 0; i < lineRenderers.Count; i++)
        {
            lineRenderers[i].SetPosition(0, new Vector3(1000f, 1000f, 0f));
            lineRenderers[i].SetPosition(1, new Vector3(1000f, 1000f, 0f));
        }

        render = false;
        starts = null;
        ends = null;
    }

    public void RenderLines()
    {
        {

            // ends needs at least as many entries as starts. Renderers only grow, so after a
            // shorter array the extra lines keep their last positions.
            for (int i = 0; i < starts.Length; i++)
            {
                if (lineRenderers == null)
                    lineRenderers = new List<LineRenderer>();

                if (lineRenderers.Count <= i)
                {
                    GameObject LineGO = Instantiate(MyAssetManager.Instance.lineRenderer, transform, false);
                    LineRenderer l = LineGO.GetComponent<LineRenderer>();
                    l.startColor = Color.white;
                    l.endColor = Color.white;
                    l.material = material;
                    l.startWidth = 0.01f;
                    l.endWidth = 0.01f;
                    lineRenderers.Add(l);
                }


                lineRenderers[i].SetPosition(0, starts[i].position);
                lineRenderers[i].SetPosition(1, ends[i].position);
            }
        }
    }

    public void GameOver()
    {
        End();
    }

    /// <summary>
    /// Destroying either side clears both cached instances.
    /// </summary>
    private void OnDestroy() {
        _leftinstance = null;
        _rightinstance = null;
    }

}
