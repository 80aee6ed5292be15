/// <summary>
/// Dropped pickup carrying an artifact; the first Collect gives it to the walker's session player
/// and destroys the object after 0.1 s, while every call returns Destroyed.
/// </summary>
public class ArtifactObject : AbstractDroppedResource
{
    internal Artifact Artifact;

    public void ManualStart(Artifact artifact, GraphPosition graphPosition)
    {
        base.ManualStart(graphPosition);
        this.Artifact = artifact;
        childAnimation.PlayQueued("ArtifactAnimation");
    }

    public override WalkResult Collect(PlayerClass walker)
    {
        if (!collected)
        {
            collected = true;
            walker.sessionPlayer.CollectArtifact(Artifact);
            Destroy(gameObject, 0.1f);
        }

        return WalkResult.Destroyed;
    }
}
