using UnityEngine;

public class CollectArtifactPopup : IngamePopup
{
    public UILabel lvlLabel;
    public UILabel Header;
    public UISprite ArtifactIcon;
    public UIImageButton ShareButton;
    public UISprite ShareIcon;
    private Artifact artifact;

    internal void SetText(string header)
    {
        Header.text = header;
        // Share closes first; the artifact must already be set, which SetArtifact ensures before
        // calling here.
        UIEventListener.Get(ShareButton.gameObject).onClick = delegate
        {
            Close();
            Session.IntegrationService.ShareCollectArtifact(artifact);
        };
        if (Session.IntegrationService.CanShare())
        {
            NGUITools.SetActive(ShareButton.gameObject, true);

            string partnerIcon = Session.IntegrationService.GetPartnerCurrencyIcon();

            if (partnerIcon != string.Empty)
                ShareIcon.spriteName = partnerIcon;
            else NGUITools.SetActive(ShareIcon.gameObject, false);

            // When sharing is possible the close button is hidden, so sharing or other closing
            // paths dismiss the popup.
            NGUITools.SetActive(CloseButton.gameObject,false);
        }
        else
        {
            // Without sharing, the close button is centred horizontally in the freed space.
            CloseButton.transform.localPosition = new Vector3(0, CloseButton.transform.localPosition.y, CloseButton.transform.localPosition.z);
            NGUITools.SetActive(ShareButton.gameObject, false);
            NGUITools.SetActive(CloseButton.gameObject, true);
        }
    }

    protected override void BeforeClose()
    {
        // After closing, the artifact menu follows, except in level01 and outside a running game.
        if (Session.CurrentLevel != null && Session.CurrentLevel.Name != "level01")
            if (The.gameLogic != null)
                GuiBase.ShowArtifactMenuPopup(transform, artifact);
    }

    internal void SetArtifact(Artifact item)
    {
        // A null item leaves the popup unchanged.
        if (item != null)
        {
            artifact = item;
            ArtifactIcon.spriteName = item.ArtifactKind.ToString();
            lvlLabel.text = item.Level.ToString();
            SetText(string.Format(Localization.Localize("PickedUpNewArtifact"), Localization.Localize(artifact.ArtifactKind.ToString())));
        }
    }
}
