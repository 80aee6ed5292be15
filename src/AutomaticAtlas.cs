/*
 * Remaps meshes that each use their own texture onto one shared atlas material. On Start it
 * collects MeshRenderers (this object's children if it has any, otherwise every MeshRenderer the
 * scene search returns) and turns their shadows off. It then streams the XML asset: a TextureAtlas
 * element with width and height sets the atlas size, and each sprite element is matched against
 * renderers whose material's main texture name equals the sprite's "n" attribute. Each match gets
 * the shared material, has its scale baked into its vertices, and has its UVs squeezed into the
 * sprite's rectangle. The size element must come before the sprites, because the UV math divides
 * by atlasW and atlasH.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class AutomaticAtlas : MonoBehaviour
{
    public Material material;
    public TextAsset xmlFilePath;

    private int atlasW;
    private int atlasH;
    /// <summary>
    /// Filled on each Start; the XML pass walks the whole array once per sprite element.
    /// </summary>
    private MeshRenderer[] tiles;

    /// <summary>
    /// Nothing here sets this to false, so the atlas pass runs whenever an XML asset is assigned.
    /// </summary>
    private bool isHd = true;

    void Start()
    {
        if (transform.childCount > 0)
            tiles = getTiles(transform);
        else
            tiles = getTiles();

        foreach(var tile in tiles) RemoveShadows(tile.transform);
        
        if (isHd && xmlFilePath != null)
        {
            MemoryStream stream = new MemoryStream(xmlFilePath.bytes);
            XmlTextReader reader = new XmlTextReader(stream);
            // With no resolver, external entities and DTDs named in the XML are not fetched.
            reader.XmlResolver = null;

            while (reader.Read()){
                // End tags share the element name but carry no attributes, so the null checks keep
                // a closing TextureAtlas tag from reaching int.Parse.
                if (reader.Name == "TextureAtlas" && reader.GetAttribute("width") != null && reader.GetAttribute("height") != null){
                    atlasW = int.Parse(reader.GetAttribute("width"));
                    atlasH = int.Parse(reader.GetAttribute("height"));
                }
                if (reader.Name == "sprite"){
                    string spriteName = reader.GetAttribute("n");

                    foreach (var tile in tiles)
                    {
                        var meshRenderer = tile.renderer;
                        if (meshRenderer.sharedMaterial == null)
                        {
                            Debug.LogWarning("Found mesh without Material!:"+meshRenderer.name);
                            Destroy(tile.gameObject.renderer);
                            continue;
                        }
                        if (meshRenderer.sharedMaterial.mainTexture != null && 
                            meshRenderer.sharedMaterial.mainTexture.name == spriteName)
                        {
                            meshRenderer.castShadows = false;
                            meshRenderer.receiveShadows = false;

                            // After the swap the texture name is the atlas texture's name, so a
                            // later sprite with a different name will not remap this renderer
                            // again.
                            meshRenderer.sharedMaterial = material;
                            float tileY = float.Parse(reader.GetAttribute("y"));
                            float tileX = float.Parse(reader.GetAttribute("x"));
                            float tileW = float.Parse(reader.GetAttribute("w"));
                            float tileH = float.Parse(reader.GetAttribute("h"));

                            // MeshFilter.mesh hands back a per-renderer instance, so rewriting
                            // vertices and UVs leaves other users of the mesh asset unchanged.
                            Mesh mesh = meshRenderer.GetComponent<MeshFilter>().mesh;
                            BakeLocalScale(meshRenderer.transform);

                            // The XML y runs downward from the top, but UV v runs upward, so the
                            // sprite's bottom edge in pixels is atlasH - (y + h).
                            var invertY = tileY + tileH;
                            Vector2[] arrayUV = mesh.uv;
                            for (int i = 0; i < mesh.uv.Length; ++i)
                            {
                                // Example: atlasW 512, atlasH 1024, x 200, y 100, w 64, h 50 maps
                                // u 0..1 to 200..264 and v 0..1 to 874..924 pixels; the next line
                                // divides these into 0.39..0.52 and 0.85..0.90.
                                arrayUV[i] = new Vector2(arrayUV[i][0] * tileW + tileX, arrayUV[i][1] * tileH + (atlasH - invertY));
                                arrayUV[i] = new Vector2(arrayUV[i][0] / (atlasW * 1.0f), arrayUV[i][1] / (atlasH * 1.0f));
                            }
                            mesh.uv = arrayUV;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reruns the whole pass, including the renderer search and the UV rewrite.
    /// </summary>
    public void ManualStart()
    {
        Start();
    }


    void RemoveShadows(Transform meshRenderer)
    {
        var renderer = meshRenderer.GetComponent<MeshRenderer>();
        if (renderer != null && 
            (renderer.castShadows || renderer.receiveShadows))
        {
            renderer.castShadows = false;
            renderer.receiveShadows = false;
        }
    }

    /// <summary>
    /// Creates a temporary transform with the same parent, position and rotation but unit scale,
    /// and re-expresses every vertex in it. The vertices then carry the old scale, so setting the
    /// real scale to one leaves the on-screen shape unchanged. Normals and bounds are rebuilt for
    /// the moved vertices.
    /// </summary>
    void BakeLocalScale(Transform meshRenderer)
    {
        if (meshRenderer.localScale != Vector3.one)
        {
            Debug.Log("Baking scale: " + meshRenderer.name);
            Mesh mesh = meshRenderer.GetComponent<MeshFilter>().mesh;
            var objectTransform = meshRenderer;
            var worldSpace = new GameObject(objectTransform.name + "_Baked").transform;
            worldSpace.parent = objectTransform.parent;
            worldSpace.position = objectTransform.position;
            worldSpace.rotation = objectTransform.rotation;
            worldSpace.localScale = Vector3.one;
            Vector3[] verts = mesh.vertices;
            for (var v = 0; v < verts.Length; ++v)
                verts[v] = Bake(objectTransform, worldSpace, verts[v]);
            Destroy(worldSpace.gameObject);
            mesh.vertices = verts;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            meshRenderer.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// With no argument this searches the whole scene, so an atlas object without children can
    /// remap renderers that belong to other objects.
    /// </summary>
    private MeshRenderer[] getTiles(Transform tilesFolder = null)
    {
        if (tilesFolder != null)
            return tilesFolder.GetComponentsInChildren<MeshRenderer>();
        else
            return GameObject.FindObjectsOfType(typeof(MeshRenderer)) as MeshRenderer[];
    }

    /// <summary>
    /// Converts a point from aOld's local space to world space, then into aNew's local space.
    /// </summary>
    private Vector3 Bake(Transform aOld, Transform aNew, Vector3 aPos)
    {
        Vector3 w = aOld.TransformPoint(aPos);
        return aNew.InverseTransformPoint(w);
    }
}
