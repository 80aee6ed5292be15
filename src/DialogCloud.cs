/*
 * Builds a speech-bubble mesh above a speaking Monster and keeps it on screen. Awake copies the
 * prefab mesh's vertex, UV and triangle arrays. SetSize and SetDelta move chosen vertices and
 * rebuild a new Mesh each time. Configure sizes the bubble from the label text, positions it over
 * the speaker and routes clicks to the SimpleDialog on the same object. ManualUpdate re-centres
 * the bubble and re-aims vertex 14 at the speaker.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class DialogCloud : Script
{
    /// <summary>
    /// Border thickness in local units: each inner edge row or column sits this far inside the
    /// outer one.
    /// </summary>
    private const float b = 0.2f;
    private const int GuiButtonWidth = 100;
    private MeshFilter meshFilter;
    private Vector3[] Vertextes;
    private Vector2[] TexCoords;
    private int[] Triangles;
    private Monster speaker;
    private UILabel uilabel;
    private Transform closeButton;

    private Vector2 Size = new Vector2(2, 1);
    private Vector2 SayerDelta = new Vector2(0.6f, 0.6f);

    private void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        Vertextes = (Vector3[]) meshFilter.mesh.vertices.Clone();
        TexCoords = (Vector2[]) meshFilter.mesh.uv.Clone();
        Triangles = (int[]) meshFilter.mesh.triangles.Clone();
        uilabel = transform.FindChild("Label").GetComponent<UILabel>();
    }

    public void SetSize(Vector2 size)
    {
        Size = size;
        UpdateMesh();
    }

    public void SetDelta(Vector2 delta)
    {
        SayerDelta = delta;
        UpdateMesh();
    }

    private void UpdateMesh()
    {
        // Index groups follow the prefab's vertex layout. The mesh spans -Size to +Size on each
        // axis, so Size is a half-extent.
        SetX(-Size.x, new[] {0, 7, 8, 9});
        SetX(-Size.x + b, new[] {2, 1, 5, 22});
        SetX(Size.x - b, new[] {16, 13, 12, 21});
        SetX(Size.x, new[] {17, 18, 19, 20});

        SetY(-Size.y, new[] {0, 2, 4, 10, 11, 15, 16, 17});
        SetY(-Size.y + b, new[] {7, 1, 3, 6, 13, 18});
        SetY(Size.y - b, new[] {8, 5, 12, 19});
        SetY(Size.y, new[] {9, 22, 21, 20});

        // Vertex 14 alone follows SayerDelta, which ManualUpdate sets to the offset from the cloud
        // to the speaker's health-bar point.
        SetY(SayerDelta.y, new[] {14});
        SetX(SayerDelta.x, new[] {14});

        // A fresh mesh is assigned on every update; the previous one is destroyed.
        Object.Destroy(meshFilter.mesh);
        var mesh = new Mesh();
        meshFilter.mesh = mesh;
        // Vertices are assigned before triangles so the triangle indices are checked against a
        // full vertex array.
        mesh.vertices = Vertextes;
        mesh.triangles = Triangles;
        mesh.uv = TexCoords;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
    }

    private void SetX(float x, int[] ints)
    {
        foreach (var i in ints)
        {
            Vertextes[i].x = x;
        }
    }

    private void SetY(float y, int[] ints)
    {
        foreach (var i in ints)
        {
            Vertextes[i].y = y;
        }
    }

    public void SetSpeaker(Monster monster)
    {
        speaker = monster;
        transform.position = GetCloudPosition();
    }


    private Vector3 GetCloudPosition()
    {
        if (speaker == null)
        {
            Debug.Log("Speaker is DEAD!");
            return Vector3.zero;
        }
        // Distance beyond 15 units from the camera lifts the cloud. A speaker 35 units off
        // horizontally gives distance 20, which adds 1 unit of height.
        var distance = Mathf.Max(0, Mathf.Abs(speaker.transform.position.x - Camera.main.transform.position.x) - 15);
        var globePosition = speaker.transform.position +
                            speaker.config.UnitLevelConfig.HealthBarOffset +
                            new Vector3(0, 0.5f + Size.y + distance/20, 0);
        // Screen corners, inset by GuiButtonWidth pixels on the left and right, converted to game
        // space at the cloud's depth.
        var topLeftCorner = Utils.ScreenToGame(new Vector2(GuiButtonWidth, Screen.height), globePosition.z);
        var bottomRightCorner = Utils.ScreenToGame(new Vector2(Screen.width - GuiButtonWidth, 0f), globePosition.z);

        var maxPositionX = topLeftCorner.x + Size.x;
        var minPositionX = bottomRightCorner.x - Size.x;
        var maxPositionY = topLeftCorner.y - Size.y;
        var minPositionY = bottomRightCorner.y + Size.y;

        // Here maxPositionX is the lower bound and minPositionX the upper one. Together they keep
        // the whole cloud, of half-width Size.x, inside the inset area.
        globePosition.x = Mathf.Clamp(globePosition.x, maxPositionX, minPositionX);
        globePosition.y = Mathf.Clamp(globePosition.y, minPositionY, maxPositionY);
        return globePosition;
    }

    public void ManualUpdate()
    {
        if (speaker != null)
        {
            transform.position = GetCloudPosition();
            SetDelta(speaker.transform.position + speaker.config.UnitLevelConfig.HealthBarOffset - transform.position);
        }
    }

    public SimpleDialog Configure(DialogConfig config)
    {
        uilabel.text = Localization.Localize(config.Text);

        string asd = (config as DialogConfig).Text;
        // Newlines in the unlocalized text widen the label. Two newlines give lineWidth 7, and
        // five or more cap it at 10.
        int count = asd.Count(x => x == '\n');

        uilabel.lineWidth = Mathf.Min(5 + count, 10);
        // Size must be set before SetSpeaker, because positioning clamps with Size.
        SetSize(uilabel.relativeSize/4 + new Vector2(0.3f, 0.3f));
        SetSpeaker(config.Speaker);
        The.gameLogic.BackgroundCamera.dialogs.Add(this);

        var dialog = GetComponent<SimpleDialog>();
        dialog.ManualStart(config);
        var boxCollider = GetComponent<BoxCollider>();
        // Doubled because Size is a half-extent.
        boxCollider.size = Size*2;

        UIEventListener.Get(gameObject).onClick = delegate { dialog.DefaultButtonClick(); };
        return dialog;
    }
}
